/*
 * Button handlers for the lower-right HUD panel that open the menu, the PvP details and the shop,
 * toggle the map, and swap the toggle button's sprite.
 */
using drataVio.core;
using prefabs;
using prefabs.menu;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Extensions = drataVio.core.Extensions;

namespace drataVio.scene.ui
{
  public class MainHudBottomRightController : MonoBehaviour
  {
    public Image toggleMapButtonImage;
    public Sprite mapSprite;
    public Sprite townSprite;

    public void OnShowMainMenuClick()
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<MenuPage>();
    }

    public void OnOpenPvpClick()
    {
      Sound.BUTTON.Play();
      GameController.instance.ShowPvPDetails();
    }

    public void OnOpenShopClick()
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<Shop>(p =>
      {
        p.ShowCurrent();
      });
    }

    /// <summary>
    /// Unlike the other handlers, this one plays no button sound.
    /// </summary>
    public void OnToggleMapClick()
    {
      GameController.instance.ToggleMap();
    }

    public void SetToggleMapButtonImage(ToggleMapButtonTarget target)
    {
      // TOWN shows townSprite; every other target shows mapSprite.
      toggleMapButtonImage.sprite = target == ToggleMapButtonTarget.TOWN ? townSprite : mapSprite;
    }
  }
}
