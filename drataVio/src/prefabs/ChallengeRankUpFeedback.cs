/*
 * Shows a challenge rank-up popup with a localized title and bonus text, the new rank number and a
 * rank icon, then plays the feedback sound.
 */
namespace prefabs
{
  using drataVio.core.serverEvent;
  using drataVio.models;
  using scene;
  using scene.audio;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class ChallengeRankUpFeedback : AbstractFeedback<ChallengeRankUpEvent>
  {
    public Image rankIcon;
    public Text rankText;
    public Text titleText;
    public Text bonusText;

    public override AbstractFeedback InitFromEvent(ChallengeRankUpEvent e)
    {
      this.SetData(e.newRank);
      return this;
    }

    private void SetData(int newRank)
    {
      this.titleText.text = Models.i18n.Get("challenge.rankUp");
      this.bonusText.text = Models.i18n.Get("challenge.rankBonus", "bonus", newRank);
      this.rankText.text = newRank.ToString();
      // Icons are keyed by tens: the rank is rounded down to a multiple of ten, so rank 37 uses
      // the entry for 30.
      this.rankIcon.sprite = ResourceHolder.challengeRanksNamed[newRank - newRank % 10];
      Sound.FEEDBACK.Play();
    }
  }
}
