/*
 * Shows the built object for any level above zero and the ruin otherwise, so exactly one of them
 * is active.
 */
using UnityEngine;

namespace drataVio.town
{
    public class SimpleBuildingController : MonoBehaviour
    {
        public GameObject built;
        public GameObject ruin;

        public void SetLevel(int level)
        {
	        built.SetActive(level > 0);
	        ruin.SetActive(level <= 0);
        }
    }
}
