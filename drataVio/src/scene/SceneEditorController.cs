/*
 * Stays active in the editor but deactivates itself when play starts.
 */
using UnityEngine;

namespace scene
{
	[ExecuteInEditMode]
	public class SceneEditorController : MonoBehaviour
	{
		void Awake()
		{
			gameObject.SetActive(!Application.isPlaying);
		}
	}
}
