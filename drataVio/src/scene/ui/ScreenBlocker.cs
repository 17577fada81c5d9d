/*
 * Singleton overlay that shows a blocker image at once on Show, and a loading image only if still
 * shown after WAIT_TIME (0.5 s). Hide stops that delay and hides both images.
 */
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui {
    public class ScreenBlocker : MonoBehaviour {
        public static ScreenBlocker instance;
        [SerializeField] private Image blockerImage;
        [SerializeField] private Image loadingImage;

        private Coroutine _showLoading;

        private void Awake() {
            instance = this;
        }

        public void Show() {
            blockerImage.SetActive(true);
            _showLoading = StartCoroutine(ShowLoadingIndicator());
        }

        public void Hide() {
            // Stopping the coroutine keeps a pending delay from showing the loading image after
            // Hide.
            StopCoroutine(_showLoading);
            blockerImage.SetActive(false);
            loadingImage.SetActive(false);
        }

        private System.Collections.IEnumerator ShowLoadingIndicator() {
            yield return new WaitForSeconds(WAIT_TIME);
            loadingImage.SetActive(true);
        }

        private const float WAIT_TIME = 0.5f;
    }
}
