/*
 * Click handler that opens the app store, then quits the app.
 */
using drataVio;
using UnityEngine;

namespace scene
{
	public class UpdateWarning : MonoBehaviour
	{
		public void OnClick()
		{
			App.OpenStore();
			App.Quit();
		}
	}
}
