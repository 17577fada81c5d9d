/*
 * Shows an NPC sector target with its available units and loot, plus ways to change the opponent.
 * SetData stores the sector ID, and Refresh reads the current sector from the map model each time;
 * it reruns on map and ad-preloader changes while the page is enabled. A sector that has become
 * liberated closes the page with an error, and a sector with a running battle jumps to that battle
 * instead of redrawing.
 */
using System;
using battle;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using scene;
using scene.audio;
using scene.transitions;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class SectorDetailsPage : Page
	{
		/// <summary>
		/// Only the ID persists between refreshes, and _sector is looked up again each time so the
		/// page follows map updates.
		/// </summary>
		private int _sectorID;

		private Map.Sector _sector;

		[Header("Resources")]
		public ResourceEntity money;
		public ResourceEntity arms;
		public ResourceEntity car;
		public ResourceEntity cig;
		public ResourceEntity tech;

		[Header("Content")]
		public Text txtUnitNum;
		public UnitImage[] unitImages;

		[Header("ChangeOpponent")]
		public Button btnChangeOpponent;
		public GameObject btnChangeOpponentDisabled;
		public Button adsFreeChangeButton;

		public void SetData(int sectorID)
		{
			_sectorID = sectorID;
			Refresh();
		}

		void OnEnable()
		{
			Map.Changed += Refresh;
			core.GoogleAdMob.AdMobPreloader.Changed += Refresh;
		}

		private void OnDisable()
		{
			Map.Changed -= Refresh;
			core.GoogleAdMob.AdMobPreloader.Changed -= Refresh;
		}

		private void Refresh()
		{
			_sector = Models.map.sectors[_sectorID];

			if (_sector.isLiberated)
			{
				Dialog.Error(Models.i18n.Get("townMap.alreadyLiberated"));
				Close();
				return;
			}

			// With an active battle the method stops here without redrawing units, loot or
			// buttons.
			if (_sector.IsBattleActive())
			{
				Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
				return;
			}

			int availability = UnitImage.SetAvailability(unitImages, _sector.units);
			txtUnitNum.text = availability.ToString("N0");

			Ware loot = _sector.GetSectorLoot();
			money.SetValue(loot.money);
			arms.SetValue(loot.arms);
			car.SetValue(loot.car);
			cig.SetValue(loot.cig);
			tech.SetValue(loot.tech);

			// When switching is not allowed, the change button is made non-interactable, its
			// disabled overlay is shown and the ad option stays hidden.
			bool maySwitch = _sector.MaySwitchOpponent();

			btnChangeOpponent.interactable = maySwitch;
			btnChangeOpponentDisabled.SetActive(!maySwitch);

			var adsAvailable = maySwitch && core.ads.VideoReward.IsAvailable(core.ads.VideoReward.Type.PvpOpponent);
			btnChangeOpponent.gameObject.SetActive(true);
			adsFreeChangeButton.gameObject.SetActive(adsAvailable);
			// Old ad listeners are removed on every refresh so that only one handler is bound to
			// the button, carrying the current sector ID.
			adsFreeChangeButton.onClick.RemoveAllListeners();
			if (!adsAvailable) return;

			adsFreeChangeButton.onClick.AddListener((() => core.ads.VideoReward.PlayForPveOpponent(_sectorID)));
		}

		public void OnStartBattleClick()
		{
			// Sector battles always use the fixed NPC profile "lobos" and the "default" skin,
			// together with the sector's own units and positions.
			var battleTargetModel = new BattleTargetModel(_sector.sectorID, new NpcProfile("lobos"), _sector.units, _sector.positions, "default");
			Transitions.FadeTo(Controllers.battle.GetBattleStart(battleTargetModel));
		}

		public void OnChangeOpponentClick()
		{
			Sound.BUTTON.Play();
			// No success handler is attached here, so the page redraws only through the
			// Map.Changed or ad-preloader subscriptions.
			Dialog.ConfirmBuy<DefaultResult>(
				Models.con.game.sectorChangeCoins,
				new ChangeOpponent(new ActionButton(btnChangeOpponent), _sectorID),
				Models.i18n.Get("map.change.title"),
				Models.i18n.Get("map.change.text", "coins", Models.con.game.sectorChangeCoins.ToString("N0"))
			);
		}

		public override string GetTitle()
		{
			return Models.i18n.Get("liberateSectorTitle");
		}
	}
}
