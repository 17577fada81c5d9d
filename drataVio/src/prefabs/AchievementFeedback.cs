/*
 * Fills an achievement popup from an achievement event. The achievement's constants object,
 * queried at the achievement's current stage, supplies the icon, title, description, coin reward
 * and score, and the feedback sound plays once the widgets are set.
 */
namespace prefabs
{
  using drataVio.core;
  using drataVio.core.serverEvent;
  using drataVio.models;
  using drataVio.models.types;
  using scene.audio;
  using UnityEngine.UI;

  public sealed class AchievementFeedback : AbstractFeedback<AchievementEvent>
  {
    public Image icon;
    public Text header;
    public Text description;
    public Text coins;
    public Text points;
    public Image coinsIcon;

    public override AbstractFeedback InitFromEvent(AchievementEvent e)
    {
      this.SetData(e.achievement);
      return this;
    }

    private void SetData(Achievement acv)
    {
      Constants.Achievement con = acv.GetCon();
      int reward = con.GetReward(acv.stage);
      string scoreText = con.GetScoreText(acv.stage);
      this.icon.sprite = con.GetIcon();
      this.header.text = con.GetTitle(acv.stage);
      this.description.text = con.GetDescription(acv.stage);
      // The coin icon and amount show only for a positive reward, but the amount text is written
      // either way, so a zero reward still puts "0" into the hidden text.
      this.coinsIcon.SetActive(reward > 0);
      this.coins.SetActive(reward > 0);
      this.coins.text = reward.ToString("N0");
      this.points.SetActive(con.GetScore(acv.stage) > 0);
      this.points.text = scoreText;
      Sound.FEEDBACK.Play();
    }
  }
}
