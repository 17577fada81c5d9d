/*
 * One recycled row of the scrolling ranking list. SetData hands the profile to Accept, which calls
 * back the matching Visit overload. Each Visit first hides the rank and reward icons, then fills
 * position, logo and three info lines. The scroller's ranking decides the right column: positions
 * up to 10 in reward rankings show a coin reward, and other positions show the rank icon.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;

namespace prefabs.rankings {
  public class RankingEntry : InfiniteScroller<GetRanking.IRankProfile>.Entry, GetRanking.IRankProfileView {
    [Header("Position")]
    public Text position;
    public Image positionImage;

    [Header("Profile")]
    public Logo logo;
    public ProfileInfo profile;
    public Text score;

    [Header("Rank or Reward")]
    public Image rankImage;
    public Text rewardAmount;
    public Image rewardImage;

    public Sprite[] rewardSprites;

    private static readonly Vector3 defaultAmountScale = Vector3.one * 1.25f;
    private static readonly Vector3 defaultImageScale  = Vector3.one * 0.7f;

    private RankingScroller _scroller;

    public override void Init(InfiniteScroller scroller) {
      // as yields null when the scroller isn't a RankingScroller, and the Visit methods read
      // _scroller.ranking.
      _scroller = scroller as RankingScroller;
    }

    public override void SetData(GetRanking.IRankProfile data) {
      data.Accept(this);
    }

    private void SetInfo(string top, string middle, string bottom, string scoreText) {
      profile.Show(top, middle, bottom);
      score.text = scoreText;
    }

    private void ShowRank(int rank) {
      // -1 marks no rank; group rows pass it, so they never show a rank icon.
      if (rank == -1) return;
      rankImage.SetActive(true);
      rankImage.sprite = Models.con.GetRankSprite(rank);
    }

    private void ShowRewardImage(int position) {
      rewardImage.SetActive(true);
      // Positions 1 to 3 use sprites 0 to 2 at normal scale. Positions 4 and up share sprite 3,
      // with the amount scaled to 1.25 and the image to 0.7. Example: position 2 uses
      // rewardSprites[1], and position 7 uses rewardSprites[3].
      rewardImage.sprite = rewardSprites[position <= 3 ? position - 1 : 3];
      if (position <= 3) {
        rewardAmount.rectTransform.localScale = Vector3.one;
        rewardImage.rectTransform.localScale = Vector3.one;
      }
      else {
        rewardAmount.rectTransform.localScale = defaultAmountScale;
        rewardImage.rectTransform.localScale = defaultImageScale;
      }
    }

    private void SetRewardText(int coins) {
      rewardAmount.text = coins.ToString("N0");
    }

    private void SetPosition(int pos) {
      position.text = pos.ToString("N0");
      positionImage.sprite = Ranking.GetPositionSprite(pos);
    }

    private void ShowRewardOrRank(int position, int rank, int coins) {
      // Positions up to 10 show the reward, larger ones the rank.
      if (position > 10) {
        ShowRank(rank);
      }
      else {
        ShowRewardImage(position);
        SetRewardText(coins);
      }
    }

    public void Visit(GetRanking.UserRankProfile profile) {
      logo.SetData(profile, true);
      rankImage.SetActive(false);
      rewardImage.SetActive(false);

      SetPosition(profile.position);
      SetInfo(profile.name, Models.i18n.Get("rank_" + profile.rank), UserHelpers.GroupText(profile), profile.score.ToString("N0"));

      if (_scroller.ranking == Ranking.Hof)            ShowRewardOrRank(profile.position, profile.rank, Ranking.GetHofReward(profile.position));
      else if (_scroller.ranking == Ranking.Happening) ShowRewardOrRank(profile.position, profile.rank, Ranking.GetHappeningReward(profile.position));
      else                                             ShowRank(profile.rank);
    }

    public void Visit(GetRanking.GroupRankProfile profile) {
      logo.SetData(profile, true);
      rankImage.SetActive(false);
      rewardImage.SetActive(false);

      SetPosition(profile.position);
      SetInfo(profile.name, Models.i18n.Get("founder") + ": " + profile.bossName, Models.i18n.Get("groupMembers") + ": " + profile.numMembers + "/" + drataVio.models.Group.MAX_MEMBERS, profile.score.ToString("N0"));

      // Other group rankings show neither reward nor rank.
      if (_scroller.ranking == Ranking.HofGroups)           ShowRewardOrRank(profile.position, -1, Ranking.GetGroupHofReward(profile.position));
      else if (_scroller.ranking == Ranking.GroupHappening) ShowRewardOrRank(profile.position, -1, Ranking.GetGroupHappeningReward(profile.position));
    }
  }
}
