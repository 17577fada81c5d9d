/*
 * Displays one resource amount, either in the short form from Utilities.ShortNum or as the full
 * number with group separators, and can hide its whole GameObject.
 */
namespace prefabs
{
  using drataVio.core;
  using System.Runtime.CompilerServices;
  using UnityEngine;
  using UnityEngine.UI;

  public class ResourceEntity : MonoBehaviour
  {
    public Text _textNum;

    public void SetValue(int num, bool shortNum = true)
    {
      if (shortNum)
      {
        this._textNum.text = Utilities.ShortNum(num, false);
      }
      else
      {
        this._textNum.text = num.ToString("N0");
      }
    }

    public void SetActive(bool active)
    {
      this.gameObject.SetActive(active);
    }
  }
}
