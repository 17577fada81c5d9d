/*
 * Button handlers for the middle-left HUD panel; each plays the button sound and then opens a
 * page: recruit units as a window, defense through the head-up display, and group, quests and
 * training as fullscreen pages.
 */
using drataVio.core;
using prefabs;
using prefabs.group;
using Newtonsoft.Json;
using scene;
using scene.audio;
using scene.ui;
using UnityEngine;
using Extensions = drataVio.core.Extensions;

namespace drataVio.scene.ui
{
  public class MainHudMiddleLeftController : MonoBehaviour
  {
    public void OnUnitsClick()
    {
      Sound.BUTTON.Play();
      Window.Show<RecruitUnitsPage>();
    }

    public void OnDefenseClick()
    {
      Sound.BUTTON.Play();
      UiController.headUpDisplay.ShowDefense();
    }

    public void OnGroupClick()
    {
      Sound.BUTTON.Play();

      Fullscreen.Show<GroupPageController>();
    }

    public void OnQuestsClick()
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<Quests>();
    }

    public void OnTrainingClick()
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<Training>();
    }
  }
}
