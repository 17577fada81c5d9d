/*
 * Empty component; being attached to an object is its only data.
 */
using UnityEngine;
using drataVio.core.actions;
using App = drataVio.App;

namespace drataVio.town
{
	public class LightBakeGroup : MonoBehaviour
	{
	}
}
