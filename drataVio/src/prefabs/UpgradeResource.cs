/*
 * Shows one cost line of an upgrade: a resource price, a plain duration or a building duration,
 * with each method choosing between a default and a warning tint by its own rule.
 */
namespace prefabs
{
  using drataVio.core;
  using drataVio.models;
  using UnityEngine;
  using UnityEngine.UI;

  public class UpgradeResource : MonoBehaviour
  {
    private static readonly UnityEngine.Color defaultColor = (UnityEngine.Color) new Color32((byte) 157, (byte) 157, (byte) 157, byte.MaxValue);
    private static readonly UnityEngine.Color warningColor = (UnityEngine.Color) new Color32((byte) 195, (byte) 95, (byte) 95, byte.MaxValue);
    public Text _textCosts;

    public void SetValues(int price, int stock)
    {
      // The warning tint applies when stock falls short of price: a price of 500 against a stock
      // of 300 gives -200 and turns red, while equal amounts stay in the default colour.
      int num = stock - price;
      this._textCosts.text = price.ToString("N0");
      this._textCosts.color = num < 0 ? UpgradeResource.warningColor : UpgradeResource.defaultColor;
    }

    public void SetTime(int val)
    {
      this._textCosts.text = Utilities.FormatTime((double) val);
      this._textCosts.color = UpgradeResource.defaultColor;
    }

    public void SetBuildingTime(int val)
    {
      this._textCosts.text = Utilities.FormatTime((double) val);
      // Building times take the warning tint whenever the town reports a positive job-coin value;
      // plain times from SetTime always use the default colour.
      this._textCosts.color = Models.town.GetJobCoins() > 0 ? UpgradeResource.warningColor : UpgradeResource.defaultColor;
    }
  }
}
