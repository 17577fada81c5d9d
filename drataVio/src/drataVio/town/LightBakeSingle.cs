/*
 * Empty component; being attached to an object is its only data.
 */
using UnityEngine;

namespace drataVio.town
{
	public class LightBakeSingle : MonoBehaviour
	{
	}
}
