/*
 * Displays an Easter reward popup, taking both the sprite and the feedback text from the event's
 * reward object, then plays the feedback sound.
 */
namespace prefabs
{
  using drataVio.core.serverEvent;
  using drataVio.models;
  using scene.audio;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class EasterRewardFeedback : AbstractFeedback<EasterRewardEvent>
  {
    public Text text;
    public Image image;

    public override AbstractFeedback InitFromEvent(EasterRewardEvent e)
    {
      this.Init(e);
      return this;
    }

    private void Init(EasterRewardEvent e)
    {
      this.image.sprite = e.reward.GetSprite();
      this.text.text = e.reward.GetFeedbackText();
      scene.audio.Sound.FEEDBACK.Play();
    }
  }
}
