/*
 * Component that carries only an integer level for its object.
 */
using UnityEngine;

namespace drataVio.town
{
	public class LightBakeObject : MonoBehaviour
	{
		public int level;
	}
}
