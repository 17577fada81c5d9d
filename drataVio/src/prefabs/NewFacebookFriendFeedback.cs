/*
 * Announces that a Facebook friend joined. It shows the friend's in-game logo, requests their
 * Facebook profile picture at 200 by 200, names them by Facebook and in-game name, and plays the
 * feedback sound.
 */
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class NewFacebookFriendFeedback : AbstractFeedback<NewFacebookFriendEvent> {
		public Image friendFbImage;
		public Text friendText;

		public Logo friendLogo;


		public override AbstractFeedback InitFromEvent(NewFacebookFriendEvent e) {
			Init(e);

			return this;
		}


		private void Init(NewFacebookFriendEvent e) {
			friendLogo.SetData(e.profile, true);

			FacebookHelper.LoadProfileImage(e.portalUserID, friendFbImage, new Vector2Int(200, 200));
			// The Facebook name is first and last name joined by one space, in Facebook blue. The
			// in-game name is green.
			friendText.text = Models.i18n.Get("feedback.newFacebookFriend.text", "facebookName", (e.firstName + " " + e.lastName).Bold().Color("#3b5998"),
				"ingameName", e.profile.name.Bold().Color("#00AA3D"));

			Sound.FEEDBACK.Play();
		}
	}
}
