/*
 * Fills the profile header with the avatar, bike, name, rank icon and localized rank name.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs.profile
{
	public class ProfileUserInfo : MonoBehaviour
	{
		public ProfileImage image;
		public BikeImageController bike;
		public Text usernameText;
		public Image rankIcon;
		public Text rankname;

		public void Refresh(IUserProfileable user)
		{
			image.SetData(user);
			bike.SetBike(user.bike);
			usernameText.text = user.name;
			rankIcon.sprite = Models.con.GetRankSprite(user.rank);
			rankname.text = Models.i18n.Get("rank_" + user.rank);
		}
	}
}
