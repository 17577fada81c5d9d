/*
 * Fills one challenge ranking row from a ChallengeRankProfile: position, score, name, logo, rank
 * label, challenge rank sprite and number, and the group line. The background is highlighted only
 * on the current user's row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio;
using drataVio.models;

namespace prefabs
{
	public class RankingChallengeEntry : MonoBehaviour
	{
		public Image backgroundImage;
		public Text textPosition;
		public Logo logo;
		public Image imgPosition;
		public Image imgChallengeRank;
		public Text textChallengeRank;
		public Text textTop;
		public Text textMiddle;
		public Text textBottom;
		public Text textScore;
		
		void SetPosition(Int32 position)
		{
			// Positions of zero or below show "-".
			textPosition.text = position <= 0 ? "-" : position.ToString("N0");
			imgPosition.sprite = drataVio.models.types.Ranking.GetPositionSprite(position);
		}


		public void SetData(GetChallengeOverview.ChallengeRankProfile profile)
		{
			SetPosition(profile.position);
			textScore.text = profile.score.ToString("N0");
			textTop.text = profile.name;
			logo.SetData(profile, true);
			logo.gameObject.SetActive(true);
			textMiddle.text = Models.i18n.Get("rank_" + profile.rank);
			backgroundImage.enabled = Models.user.userID == profile.userID;
			imgChallengeRank.SetActive(true);
			// Challenge rank sprites are grouped per ten, so 34 uses the sprite for 30.
			imgChallengeRank.sprite = scene.ResourceHolder.challengeRanksNamed[profile.challengeRank - profile.challengeRank % 10];
			textChallengeRank.text = profile.challengeRank.ToString("N0");

			// textBottom is optional, and the group line is filled only when it is assigned.
			if (textBottom)
			{
				textBottom.text = drataVio.models.profiles.UserHelpers.GroupText(profile);
			}
		}
	}
}
