/*
 * Click handler that opens the support site, then quits the app.
 */
using drataVio;

namespace scene
{
	using UnityEngine;

	public class UserBlocked : MonoBehaviour
	{
		public void OnClick()
		{
			App.OpenExternalSite("support");
			App.Quit();
		}
	}
}
