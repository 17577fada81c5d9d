/*
 * Bobs its object along local z with a sine wave, each frame.
 */
using UnityEngine;

namespace drataVio.town
{
	public sealed class ForSaleIcon : MonoBehaviour
	{
		private void Update()
		{
			transform.localPosition = new Vector3(0f, 0f, Mathf.Sin(Time.time * 4.3f) * 0.05f);
		}
	}
}
