/*
 * Base view whose Init runs DoInit once; the flag is set only after DoInit returns, so a throwing
 * DoInit runs again on the next Init.
 */
using UnityEngine;

namespace scene {
	public abstract class AView : MonoBehaviour, IView {
		private bool _initialized;

		protected abstract void DoInit();
		
		public abstract ACameraController GetCamera();
		
		public void Init() {
			if (_initialized) return;
			DoInit();
			_initialized = true;
		}

		public bool IsActive() {
			return gameObject.activeSelf;
		}

		public void SetActive(bool active) {
			gameObject.SetActive(active);
		}	
	}
}
