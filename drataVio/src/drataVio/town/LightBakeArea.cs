/*
 * Component that only holds a town base object, marked IgnoreOnCheck.
 */
using UnityEngine;

namespace drataVio.town
{
	public class LightBakeArea : MonoBehaviour
	{
		[drataVio.attribute.IgnoreOnCheck]
		public GameObject townBase;
	}
}
