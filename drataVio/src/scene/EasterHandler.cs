/*
 * Shows or hides this object from Easter event data and sets the reward animation flag once enough
 * eggs are collected. While enabled, it shows the bunny only when the map has an Easter boss
 * sector. Hide deactivates the object, which fires OnDisable and drops the map subscription, so
 * map changes are missed until it is enabled again.
 */
using drataVio.models;
using static drataVio.models.User;
using UnityEngine;

namespace scene {
    public class EasterHandler : MonoBehaviour {
        public Animator rewardIndicator;
        public GameObject bunny;

        private EasterEvent _event;

        private void OnEnable() {
            Map.Changed += OnMapChanged;
        }
        private void OnDisable() {
            Map.Changed -= OnMapChanged;
        }

        /// <summary>
        /// A null event hides the object; otherwise it is shown and the indicator updated.
        /// </summary>
        public void SetData(EasterEvent e) {
            _event = e;

            if (_event == null) {
                Hide();
                return;
            }

            Show();
            AdjustRewardIndicator();
        }

        /// <summary>
        /// Showing needs no event data, so this works before SetData.
        /// </summary>
        public void SetVisible(bool visible) {
            if (visible) {
                Show();
            } else {
                Hide();
            }
        }

        private void Show() {
            // Skipped when already active, so repeated calls change nothing.
            if (gameObject.activeSelf) return;
            gameObject.SetActive(true);
        }

        private void Hide() {
            if (!gameObject.activeSelf) return;
            gameObject.SetActive(false);
        }

        private void AdjustRewardIndicator() {
            // True once eggs reach the goal: 5 of 5 sets it, 4 of 5 clears it.
            rewardIndicator.SetBool("OpenTheKekLoop", _event.eggs >= _event.eggsNeeded);
        }

        private void OnMapChanged() {
            // The map is not checked on enable, only on later changes.
            var easterBoss = Models.map.GetEasterBossSector();
            
            bunny.SetActive(easterBoss != null);
        }
    }
}
