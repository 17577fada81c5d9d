/*
 * Loads the "Game" scene additively behind a loading screen, then activates it. LoadGameScene
 * returns a promise that resolves when loading finishes. StartGameScene must come after that,
 * since it looks the scene up by name and switches on its first root object.
 */
using System.Collections;
using RSG;
using scene;
using UnityEngine.SceneManagement;

namespace drataVio
{
	public class SceneController : UnityEngine.MonoBehaviour
	{
		public LoadingScreen loadingScreen;
		
		public IPromise LoadGameScene()
		{
			var promise = new Promise();
			
			StartCoroutine(DoLoadGameScene(promise));

			return promise;
		}

		IEnumerator DoLoadGameScene(IPendingPromise promise)
		{
			loadingScreen.Show();
			
			var asyncOp = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);

			while (!asyncOp.isDone)
			{
				// Progress is pushed to the loading screen once per frame until the load
				// completes.
				loadingScreen.SetProgress(asyncOp.progress);
				yield return null;
			}
			
			promise.Resolve();
		}

		public void HideLoadingScreen()
		{
			loadingScreen.Hide();
		}

		public IPromise StartGameScene() 
		{
			var scene = SceneManager.GetSceneByName("Game");
			SceneManager.SetActiveScene(scene);
			// The first root object must be saved inactive in the scene. Activating it here starts
			// it, and an already active one throws instead.
			var go = scene.GetRootGameObjects()[0];
			if (go.activeSelf)
			{
				throw new System.InvalidOperationException("GameController is already enabled - please disable GameController in Game.scene");
			}
			go.SetActive(true);
			return GameController.startPromise;
		}
	}
}
