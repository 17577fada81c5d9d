/*
 * Builds the egg-collected message by nesting localized strings: the bolded event title, the egg
 * count carried by the event, and a remaining-eggs phrase worked out from the user's current
 * Easter progress.
 */
namespace prefabs
{
  using drataVio.core.serverEvent;
  using drataVio.models;
  using scene.audio;
  using UnityEngine.UI;

  public sealed class EasterTokenFeedback : AbstractFeedback<EasterTokenEvent>
  {
    public Text text;
    private EasterTokenEvent _event;

    public override AbstractFeedback InitFromEvent(EasterTokenEvent e)
    {
      this.SetData(e);
      return this;
    }

    private void SetData(EasterTokenEvent e)
    {
      this._event = e;
      this.text.text = Models.i18n.Get("easterEvent.text", 
        "title", Models.i18n.Get("easterEvent.title").Bold(),
        "eggs", this.GetEggsText(this._event.easterEggs, EasterTokenFeedback.EggsType.ARTICLE),
        "needed", this.GetNeededText()
        );
      Sound.FEEDBACK.Play();
    }

    private string GetNeededText()
    {
      // With 10 eggs needed and 7 held this gives 3 and a plural "needed" phrase; zero or below
      // switches to the ready message instead.
      int num = Models.user.easterEvent.eggsNeeded - Models.user.easterEvent.eggs;
      return num <= 0 ? Models.i18n.Get("easterEvent.ready") : Models.i18n.Get("easterEvent.needed", "needed", this.GetEggsText(num, EasterTokenFeedback.EggsType.NUMBER));
    }

    private string GetEggsText(int num, EasterTokenFeedback.EggsType eggsType)
    {
      // Only a count of exactly one picks a singular key, in article or number form by type; every
      // other count, zero included, uses the plural key with the number filled in.
      if (num == 1)
        return Models.i18n.Get(eggsType == EasterTokenFeedback.EggsType.ARTICLE ? "easterEvent.token.article" : "easterEvent.token.number.sg");
      return Models.i18n.Get("easterEvent.token.number.pl", "num", num);
    }

    private enum EggsType
    {
      ARTICLE,
      NUMBER,
    }
  }
}
