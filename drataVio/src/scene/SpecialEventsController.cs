/*
 * Passes the user's easter, xmas and halloween event data to their handlers on every user change.
 * It subscribes in Start and unsubscribes in OnDestroy.
 */
using drataVio.models;
using UnityEngine;

namespace scene
{
	public class SpecialEventsController : MonoBehaviour
	{
		public EasterHandler easter;

		public XmasHandler xmas;

		public HalloweenHandler halloween;

		void Start()
		{
			User.Changed += Refresh;
		}

		void OnDestroy()
		{
			User.Changed -= Refresh;
		}

		public void Refresh()
		{
			easter.SetData(Models.user.easterEvent);
			xmas.SetData(Models.user.xmasEvent);
			halloween.SetData(Models.user.halloweenEvent);
		}

		/// <summary>
		/// While the intro runs all three handlers get null; otherwise this does what Refresh does.
		/// </summary>
		public void PrepareForIntro(bool introRunning)
		{
			easter.SetData(introRunning ? null : Models.user.easterEvent);
			xmas.SetData(introRunning ? null : Models.user.xmasEvent);
			halloween.SetData(introRunning ? null : Models.user.halloweenEvent);
		}
	}
}
