/*
 * Shows the arms, car, cig and tech stock in the top-right HUD and animates losses. On every Town
 * change it writes each amount, turns it red at or above the town's maximum, and shows a
 * resource's container only when the map has a transport keyed by that resource name. The previous
 * Ware object is kept to diff against the next one.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using prefabs;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Extensions = drataVio.core.Extensions;
using Sound = scene.audio.Sound;

namespace drataVio.scene.ui
{
  public class MainHudTopRightController : AResourceAnimator
  {
    public Text arms;
    public Text car;
    public Text cig;
    public Text tech;

    public ResourceFlyer armsFlyer;
    public ResourceFlyer carFlyer;
    public ResourceFlyer cigFlyer;
    public ResourceFlyer techFlyer;

    public GameObject armsContainer;
    public GameObject carContainer;
    public GameObject cigContainer;
    public GameObject techContainer;

    private Ware _prevWares;

    private void OnEnable()
    {
      Town.Changed += OnTownChanged;
    }

    private void OnDisable()
    {
      Town.Changed -= OnTownChanged;
    }

    private void OnTownChanged()
    {
      var town = Models.town;

      arms.text = Utilities.ShortNum(town.wares.arms);
      arms.color = town.wares.arms < town.maxWares.arms ? Color.white : Color.red;
      // Reads Models.map.transports, so the map model has to be set before a Town change reaches
      // this handler.
      armsContainer.SetActive(Models.map.transports.ContainsKey("arms"));

      car.text = Utilities.ShortNum(town.wares.car);
      car.color = town.wares.car < town.maxWares.car ? Color.white : Color.red;
      carContainer.SetActive(Models.map.transports.ContainsKey("car"));

      cig.text = Utilities.ShortNum(town.wares.cig);
      cig.color = town.wares.cig < town.maxWares.cig ? Color.white : Color.red;
      cigContainer.SetActive(Models.map.transports.ContainsKey("cig"));

      tech.text = Utilities.ShortNum(town.wares.tech);
      tech.color = town.wares.tech < town.maxWares.tech ? Color.white : Color.red;
      techContainer.SetActive(Models.map.transports.ContainsKey("tech"));

      // Skips the first change, when no previous wares exist, and compares by reference so only a
      // new Ware object produces a diff.
      if (!(_prevWares is null) && (object)town.wares != _prevWares)
      {
        AnimateWares(town.wares - _prevWares);
      }

      _prevWares = town.wares;
    }

    private void AnimateWares(Ware ware)
    {
      // Each delta goes to its flyer only when it is not positive; the base class then ignores
      // zero, so only decreases show.
      if (ware.arms <= 0) AnimateResourceFlyer(armsFlyer, ware.arms);
      if (ware.cig <= 0) AnimateResourceFlyer(cigFlyer, ware.cig);
      if (ware.tech <= 0) AnimateResourceFlyer(techFlyer, ware.tech);
      if (ware.car <= 0) AnimateResourceFlyer(carFlyer, ware.car);
    }

    public void OnOpenOutpostPageClick(string type)
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<prefabs.OutpostsPageController>(p => p.SetType(type));
    }

    public void OnShowFirstOutpostClick()
    {
      Sound.BUTTON.Play();
      Fullscreen.Show<prefabs.OutpostsPageController>();
    }
  }
}
