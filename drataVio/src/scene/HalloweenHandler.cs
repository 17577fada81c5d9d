/*
 * Shows or hides the Halloween scene from event data. Showing also turns on the camera overlay and
 * swaps the tile and floor materials to Halloween textures; hiding restores the defaults. The
 * reward indicator lights when any one of three collections is complete. While enabled, the
 * scarecrow appears only when the map has a Halloween boss sector. Deactivating the object fires
 * OnDisable and drops that subscription.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.User;
using UnityEngine;

namespace scene {
  public class HalloweenHandler : MonoBehaviour {
    public Transform rewardIndicator;
    public Material tilesMat, floorMat;
    public Texture2D defaultTileTexture, halloweenTileTexture, defaultFloorTexture, halloweenFloorTexture;

    public UnityStandardAssets.ImageEffects.ScreenOverlay cameraMask;
    
    public GameObject scarecrow;
    
    private HalloweenEvent _event;

    private void OnEnable() {
      Map.Changed += OnMapChanged;
    }
    
    private void OnDisable() {
      Map.Changed -= OnMapChanged;
    }

    /// <summary>
    /// A null event hides the object; otherwise it is shown and the indicator updated.
    /// </summary>
    public void SetData(HalloweenEvent e) {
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

    /// <summary>
    /// Returns early when already active, so overlay and textures change only on a real switch from
    /// hidden to shown.
    /// </summary>
    private void Show() {
      if (gameObject.activeSelf) return;
      gameObject.SetActive(true);
      
      SetCameraMask(true);
      tilesMat.mainTexture = halloweenTileTexture;
      floorMat.mainTexture = halloweenFloorTexture;
    }

    /// <summary>
    /// Returns early when already inactive, so defaults are restored only on a real switch from
    /// shown to hidden.
    /// </summary>
    private void Hide() {
      if (!gameObject.activeSelf) return;
      gameObject.SetActive(false);
      
      SetCameraMask(false);
      tilesMat.mainTexture = defaultTileTexture;
      floorMat.mainTexture = defaultFloorTexture;
    }

    private void SetCameraMask(bool active) {
      cameraMask.enabled = active;
    }

    private void AdjustRewardIndicator() {
      // Any one goal is enough: 3 of 5 bats with 2 of 2 spiders turns it on.
      rewardIndicator.SetActive(_event.bats >= _event.batsNeeded || _event.spiders >= _event.spidersNeeded || _event.pumpkins >= _event.pumpkinsNeeded);
    }

    /// <summary>
    /// Runs only while enabled, since the subscription is tied to OnEnable and OnDisable.
    /// </summary>
    private void OnMapChanged() {
      var halloweenBoss = Models.map.GetHalloweenBossSector();
      
      scarecrow.SetActive(halloweenBoss != null);
    }
  }
}
