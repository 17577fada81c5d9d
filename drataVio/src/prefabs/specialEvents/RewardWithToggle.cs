/*
 * Holds the two images of a reward slot: the reward picture and the mark that HalloweenEventPage
 * shows for an owned reward.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.specialEvents
{
    public class RewardWithToggle : MonoBehaviour
    {
        public Image reward;
        public Image toggle;
    }
}
