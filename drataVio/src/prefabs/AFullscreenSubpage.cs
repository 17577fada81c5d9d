using UnityEngine;

namespace prefabs {
	/// <summary>
	/// Base for pages shown inside a fullscreen window; each page supplies its own title.
	/// </summary>
	public abstract class AFullscreenSubpage : MonoBehaviour {
		/// <summary>
		/// 	Returns the title that should be shown, when this sub page is activated.
		/// </summary>
		public abstract string GetTitle();

		/// <summary>
		/// Activating the GameObject also fires OnEnable and OnDisable on its components.
		/// </summary>
		public void SetState(bool enable) {
			gameObject.SetActive(enable);
		}
	}
}
