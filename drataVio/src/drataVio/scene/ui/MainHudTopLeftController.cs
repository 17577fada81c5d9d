/*
 * Shows money, energy and coins in the top-left HUD and pops a flyer when money drops or the coin
 * count changes. It listens to Town and User changes while enabled and keeps the last wares and
 * coin count seen so each change can be diffed against them.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using Extensions = drataVio.core.Extensions;

namespace drataVio.scene.ui
{
  public class MainHudTopLeftController : AResourceAnimator
  {
    private int _prevCoin = -1;
    public Text money;
    public Text energy;
    public Text coins;
    public ResourceFlyer moneyFlyer;
    public ResourceFlyer coinsFlyer;

    private Ware _prevWares;

    private void OnEnable()
    {
      Town.Changed += OnTownChanged;
      User.Changed += OnUserChanged;
    }

    private void OnDisable()
    {
      Town.Changed -= OnTownChanged;
      User.Changed -= OnUserChanged;
    }

    private void OnTownChanged()
    {
      var town = Models.town;

      var energyLevel = town.GetEnergyLevel();
      // P0 shows the ratio as a whole percentage, e.g. 0.87 shows as 87%; anything below 0.9 is
      // drawn red.
      energy.text = energyLevel.ToString("P0");
      energy.color = energyLevel >= 0.9f ? Color.white : Color.red;

      money.text = Utilities.ShortNum(town.wares.money);
      money.color = town.wares.money < town.maxWares.money ? Color.white : Color.red;

      // No diff on the first change, and only when a different Ware object arrives, since the cast
      // makes this a reference comparison.
      if (!(_prevWares is null) && (object)town.wares != _prevWares)
      {
        AnimateWares(town.wares - _prevWares);
      }

      _prevWares = town.wares;
    }

    private void OnUserChanged()
    {
      var user = Models.user;

      coins.text = user.coin.ToString("N0");

      // A value of -1 means no coin count has been seen yet, so the first update sets the text
      // without a flyer.
      if (_prevCoin != -1 && user.coin != _prevCoin)
      {
        AnimateCoins(user.coin - _prevCoin);
      }

      _prevCoin = Models.user.coin;
    }

    private void AnimateWares(Ware ware)
    {
      // Only non-positive money deltas are passed on, and the base drops zero, so only money
      // losses animate.
      if (ware.money <= 0) AnimateResourceFlyer(moneyFlyer, ware.money);
    }

    private void AnimateCoins(int amount)
    {
      AnimateResourceFlyer(coinsFlyer, amount);
    }

    public void OnShowMoneyInfoClick()
    {
      global::scene.audio.Sound.BUTTON.Play();
      Window.Show<MoneyPage>();
    }

    public void OnShowRanksPageClick()
    {
      global::scene.audio.Sound.BUTTON.Play();
      Window.Show<RanksPage>();
    }

    public void OnShowCoinShopClick()
    {
      global::scene.audio.Sound.BUTTON.Play();
      global::scene.ui.UiController.overlay.ShowCoinShop(false);
    }
  }
}
