/*
 * Drives a loading bar that creeps toward completion on its own, never moves backward, and stops
 * at 99%.
 */
using UnityEngine;
using UnityEngine.UI;

namespace drataVio {
	public class LoadingScreen : MonoBehaviour {
		private const float MAX_FAKE_PROGRESS = 0.99f;
		private float _realProgress;
		[SerializeField]
		private Text txtProgress;
		[SerializeField]
		private Slider slider;

		private void Update() {
			// Taking the maximum with the current value keeps the bar from ever moving backward.
			var progress = Mathf.Max(_realProgress, slider.value);
			// The step is 30% of the remaining gap per second. Example: at 0.5 with a delta of
			// 0.016, it becomes 0.5024.
			var fakeProgress = Mathf.Min(MAX_FAKE_PROGRESS, progress + Time.deltaTime * ((1 - progress) * 0.3f));
			slider.value = fakeProgress;
			txtProgress.text = slider.value.ToString("P0");
		}

		public void SetProgress(float progress) {
			_realProgress = progress;
		}

		public void Show() {
			slider.value = 0;
			_realProgress = 0f;
			txtProgress.text = slider.value.ToString("P0");
			gameObject.SetActive(true);
		}

		public void Hide() {
			gameObject.SetActive(false);
		}
	}
}
