/*
 * Wraps an upgrade button with a label and a background image whose tint switches between two
 * fixed colours by style; the interactable property reads and writes the Button's own flag
 * directly.
 */
namespace prefabs
{
  using UnityEngine;
  using UnityEngine.UI;

  public class UpgradeButton2 : MonoBehaviour
  {
    public Button button;
    public Image image;
    public Text label;
    private static readonly UnityEngine.Color _defaultColor = (UnityEngine.Color) new Color32((byte) 0, (byte) 170, (byte) 61, byte.MaxValue);
    private static readonly UnityEngine.Color _coinColor = (UnityEngine.Color) new Color32((byte) 222, (byte) 136, (byte) 0, byte.MaxValue);
    public enum Style
    {
      DEFAULT,
      COINS
    }

    public bool interactable {
      get{
        return this.button.interactable;
      }
      set{
        this.button.interactable = value;
      }
    }

    public void SetLabel(string labelText){
      // Label and colour are assigned only when they differ from what is already shown, so
      // repeated calls with the same value leave the component untouched.
      if (labelText == this.label.text)
        return;
      this.label.text = labelText;
    }

    public void SetStyle(Style style)
    {
      // Any style other than DEFAULT gets the coin colour.
      UnityEngine.Color color = style == Style.DEFAULT ? _defaultColor : _coinColor;
      if (color == this.image.color)
        return;
      this.image.color = color;
    }
  }
}
