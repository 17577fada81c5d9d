/*
 * Initialises every build card when the page is enabled, using each card's GameObject name as the
 * building type key. Disabling the page de-initialises the cards so their subscriptions and timers
 * are released.
 */
using UnityEngine;
using drataVio.models;

namespace prefabs
{
    public class BuildPageItems : MonoBehaviour
    {
        public BuildItem[] buildItems;

        /// <summary>
        /// Stops a disable that comes before any enable from calling DeInit.
        /// </summary>
        bool _initialized;

        private void OnEnable()
        {
            foreach (BuildItem i in buildItems)
            {
                i.Init(Models.town.buildings[i.gameObject.name]);
            }

            _initialized = true;
        }

        private void OnDisable()
        {
            if (!_initialized)
            {
                return;
            }

            foreach (BuildItem i in buildItems)
            {
                i.DeInit();
            }
        }
    }
}
