/*
 * One leader card of the preview, drawing either a user or a group through the visitor interface.
 * SetData stores the ranking first, because both Visit methods read it to pick the reward table.
 * User cards open the player's profile when pressed. Group cards clear the button's listeners, so
 * pressing them does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using scene.audio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using prefabs.profile;

namespace prefabs.rankings {
  public class RankingPreviewProfile : MonoBehaviour, GetRanking.IRankProfileView {
    [Header("PreviewImage")]
    public ProfileImage userImage;
    public Logo         groupImage;

    [Header("ProfileInfo")]
    public ProfileInfo player;
    public ProfileInfo group;

    [Header("Reward")]
    public Text amount;


    [Header("Private exposed fields")]
    [SerializeField]
    private Button _button;

    private Ranking _ranking;

    public void SetData(GetRanking.IRankProfile profile, Ranking ranking) {
      _ranking = ranking;
      profile.Accept(this);
    }

    private void SetProfileLink(IUserProfile profile) {
      // Listeners are replaced, not added, so a reused card opens only the latest profile.
      _button.onClick.RemoveAllListeners();
      _button.onClick.AddListener(() => {
        Sound.WINDOW_OPEN.Play();
        UserHelpers.DisplayProfile(profile);
      });
    }

    private void SetRewardText(int coins) {
      amount.text = coins.ToString("N0");
    }

    public void Visit(GetRanking.UserRankProfile profile) {
      userImage.SetActive(true);
      userImage.SetData(profile);

      // A score of 0 or less blanks the group and score lines, leaving only the name.
      player.Show(profile.name, profile.score > 0 ? UserHelpers.GroupText(profile) : string.Empty, profile.score > 0 ? Models.i18n.Get("ranking.score") + ": " + profile.score.ToString("N0") : string.Empty);

      groupImage.SetActive(false);
      group.Hide();

      // Any ranking other than Happening uses the hall-of-fame reward table.
      if (_ranking == Ranking.Happening) SetRewardText(Ranking.GetHappeningReward(profile.position));
      else                               SetRewardText(Ranking.GetHofReward(profile.position));

      SetProfileLink(profile);
    }

    public void Visit(GetRanking.GroupRankProfile profile) {
      userImage.SetActive(false);
      player.Hide();

      groupImage.SetActive(true);
      groupImage.SetData(profile, true);

      group.Show(profile.name, profile.score > 0 ? profile.bossName : string.Empty,  profile.score > 0 ? Models.i18n.Get("ranking.score") + ": " + profile.score.ToString("N0") : string.Empty);

      // Likewise, anything but GroupHappening uses the group hall-of-fame table.
      if (_ranking == Ranking.GroupHappening) SetRewardText(Ranking.GetGroupHappeningReward(profile.position));
      else                                    SetRewardText(Ranking.GetGroupHofReward(profile.position));

      _button.onClick.RemoveAllListeners();
    }
  }
}
