/*
 * Button handlers for the lower-left HUD panel: each plays the button sound, then opens the build
 * overlay or the next-list window.
 */
using drataVio.core;
using prefabs;
using scene.audio;
using scene.ui;
using UnityEngine;
using Extensions = drataVio.core.Extensions;

namespace drataVio.scene.ui
{
  public class MainHudBottomLeftController : MonoBehaviour
  {
    public void OnShowBuildMenuClick()
    {
      Sound.BUTTON.Play();
      UiController.overlay.build.SetActive(true);
    }

    public void OnShowNextListClick()
    {
      Sound.BUTTON.Play();
      Window.Show<NextListPage>();
    }
  }
}
