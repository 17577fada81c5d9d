/*
 * Shared base for HUD controllers that pop a floating number on a resource flyer when an amount
 * changes.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using Extensions = drataVio.core.Extensions;

namespace drataVio.scene.ui
{
  public abstract class AResourceAnimator : MonoBehaviour
  {
    private static readonly Color _resourceColorGain = new Color32(93, 255, 45, 255);
    private static readonly Color _resourceColorLoss = new Color32(255, 0, 0, 255);

    /// <summary>
    /// A zero change shows nothing; positive values are tinted green and negative ones red after
    /// Utilities.ShortNum formats the text.
    /// </summary>
    protected void AnimateResourceFlyer(ResourceFlyer flyer, int value)
    {
      if (value == 0) return;

      flyer.SetActive(false); // restart coroutine if currently played

      var flyerText = flyer.flyerText;

      flyerText.text = Utilities.ShortNum(value, true);
      flyerText.color = value > 0 ? _resourceColorGain : _resourceColorLoss;

      flyer.SetActive(true);
    }
  }
}
