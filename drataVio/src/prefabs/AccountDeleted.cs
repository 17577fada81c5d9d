/*
 * Adds nothing to FullscreenWindow, so the prefab uses only inherited behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class AccountDeleted : FullscreenWindow {
	}
}
