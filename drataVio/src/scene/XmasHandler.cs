/*
 * Shows or hides the Christmas scene from event data, giving the death overlay an alternative
 * texture while shown and resetting it when hidden. The reward indicator shows once enough stars
 * are collected. While enabled, frosty is shown only when the map has a Christmas boss sector.
 */
using drataVio.models;
using static drataVio.models.User;
using UnityEngine;

namespace scene {
  public class XmasHandler : MonoBehaviour {
    public GameObject rewardIndicator;
    public GameObject frosty;

    public DeathOverlay deathOverlay;
    public Texture2D deathOverlayTexture;

    private XmasEvent _event;

    private void OnEnable() {
	    Map.Changed += OnMapChanged;
    }

    private void OnDisable() {
	    Map.Changed -= OnMapChanged;
    }

    /// <summary>
    /// A null event hides the object; otherwise it is shown and the indicator updated.
    /// </summary>
    public void SetData(XmasEvent e) {
      _event = e;

      if (_event == null) {
        Hide();
        return;
      }

      Show();
      AdjustRewardIndicator();
    }

    public void SetVisible(bool visible) {
      if (visible) {
        Show();
      } else {
        Hide();
      }
    }

    private void Show() {
      // Returns early when already active, so the overlay texture is set only on a real switch.
      if (gameObject.activeSelf) return;
      gameObject.SetActive(true);
      
      deathOverlay.SetAlternativeTexture(deathOverlayTexture);
    }

    private void Hide() {
      // Returns early when already inactive; deactivating also drops the map subscription through
      // OnDisable.
      if (!gameObject.activeSelf) return;
      gameObject.SetActive(false);
      
      deathOverlay.ResetTexture();
    }
    
    private void AdjustRewardIndicator() {
      // Shown once stars reach the goal: 10 of 10 shows it, 9 of 10 hides it.
      rewardIndicator.SetActive(_event.stars >= _event.starsNeeded);
    }

    private void OnMapChanged() {
	    var xmasBoss = Models.map.GetXmasBossSector();
	    
      frosty.SetActive(xmasBoss != null);
    }
  }
}
