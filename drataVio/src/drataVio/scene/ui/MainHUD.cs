/*
 * Controls which panels of the main head-up display are visible, using HUDPart bit flags where
 * each bit maps to one panel controller. Show switches every panel on or off from one flag set and
 * remembers it in current. PrepareForIntro picks an empty HUD for the intro or the standard view
 * otherwise, toggles children tagged DisableDuringIntro in the two bottom panels, and resets the
 * intro overlays when the intro is off.
 */
using System;
using drataVio.core;
using drataVio.models;
using prefabs;
using scene.ui;
using UnityEngine;
using Extensions = drataVio.core.Extensions;

namespace drataVio.scene.ui
{
  [Flags]
  public enum HUDPart
  {
    NONE = 0,
    TOP_LEFT = 1,
    TOP_RIGHT = 2,
    MIDDLE_LEFT = 4,
    BOTTOM_LEFT = 8,
    BOTTOM_RIGHT = 16,
    /// <summary>
    /// Composite masks; with Has they match when any one of their bits is set, not all of them.
    /// </summary>
    RESOURCE_LEFT = TOP_LEFT | BOTTOM_LEFT | BOTTOM_RIGHT,
    RESOURCE_RIGHT = TOP_RIGHT,
    BUILDING_MENU = 32,
    GW_COUNTDOWN = 64,
    GW_STANDINGS = 128
  }

  internal static class HUDPartExtensions
  {
    /// <summary>
    /// True when p and f share at least one bit, so HUDPart.TOP_LEFT.Has(HUDPart.RESOURCE_LEFT) is
    /// true and HUDPart.NONE.Has of anything is false.
    /// </summary>
    public static bool Has(this HUDPart p, HUDPart f)
    {
      return (p & f) > 0;
    }
  }

  public class MainHUD : MonoBehaviour
  {
    /// <summary>
    /// Leaves out BUILDING_MENU and both group war parts.
    /// </summary>
    public static readonly HUDPart STANDARD_VIEW = HUDPart.TOP_LEFT | HUDPart.TOP_RIGHT | HUDPart.MIDDLE_LEFT |
                                                   HUDPart.BOTTOM_LEFT | HUDPart.BOTTOM_RIGHT;

    public MainHudTopLeftController topLeft;
    public MainHudTopRightController topRight;
    public MainHudMiddleLeftController middleLeft;
    public MainHudBottomLeftController bottomLeft;
    public MainHudBottomRightController bottomRight;
    public BuildingMenu buildingMenu;
    public GroupWarCountdown gwCountdown;
    public GroupWarStandings gwStandings;

    public IntroOverlay introOverlayBuild;
    public IntroOverlay introOverlayMap;
    public IntroOverlay introOverlayLeft;
    public IntroOverlay introOverlayRecruit;

    public HUDPart current => _currentParts;

    private HUDPart _currentParts;

    /// <summary>
    /// Every panel is set, so parts not in the mask are hidden; e.g. Show(HUDPart.TOP_RIGHT |
    /// HUDPart.GW_COUNTDOWN) leaves only those two active.
    /// </summary>
    public void Show(HUDPart parts)
    {
      topLeft.SetActive(parts.Has(HUDPart.TOP_LEFT));
      topRight.SetActive(parts.Has(HUDPart.TOP_RIGHT));
      middleLeft.SetActive(parts.Has(HUDPart.MIDDLE_LEFT));
      bottomLeft.SetActive(parts.Has(HUDPart.BOTTOM_LEFT));
      bottomRight.SetActive(parts.Has(HUDPart.BOTTOM_RIGHT));
      buildingMenu.SetActive(parts.Has(HUDPart.BUILDING_MENU));
      gwCountdown.SetActive(parts.Has(HUDPart.GW_COUNTDOWN));
      gwStandings.SetActive(parts.Has(HUDPart.GW_STANDINGS));

      _currentParts = parts;
    }

    public void ResetIntroOverlays()
    {
      introOverlayBuild.Disable();
      introOverlayMap.Disable();
      introOverlayLeft.Disable();
      introOverlayRecruit.Disable();
    }

    public void PrepareForIntro(bool introEnabled)
    {
      Show(introEnabled ? HUDPart.NONE : STANDARD_VIEW);

      if (introEnabled)
      {
        PrepareIntroComponents(bottomLeft.transform, true);
        PrepareIntroComponents(bottomRight.transform, true);
      }
      else
      {
        PrepareIntroComponents(bottomLeft.transform, false);
        PrepareIntroComponents(bottomRight.transform, false);

        ResetIntroOverlays();
      }
    }

    /// <summary>
    /// Hides the children marked with DisableDuringIntro while the intro is active
    /// </summary>
    private void PrepareIntroComponents(Transform parent, bool introActive)
    {
      // Only direct children are checked; deeper descendants carrying DisableDuringIntro are left
      // as they are.
      foreach (Transform child in parent)
      {
        if (child.GetComponent<DisableDuringIntro>())
          child.gameObject.SetActive(!introActive);
      }
    }
  }
}
