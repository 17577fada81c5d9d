using UnityEngine;

namespace prefabs.battleGuide
{
    // shows the child screen named like the step's screen, hides the others
    public class BattleGuideScreens : MonoBehaviour
    {
        /// <summary>
        /// If no child has this name, every child ends up hidden.
        /// </summary>
        public void Refresh(string screen)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(child.name == screen);
            }
        }
    }
}
