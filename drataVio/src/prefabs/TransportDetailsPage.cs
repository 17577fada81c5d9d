/*
 * Shows a transport sector's available units and money loot and starts a battle against it.
 * SetData only stores the sector, and all drawing happens in OnMapChanged. That method finds the
 * sector again by ID in the map's transport list after each map change, closes the page with an
 * error when the sector is gone, and jumps to a running battle instead of redrawing.
 */
using System.Linq;
using battle;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.transitions;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class TransportDetailsPage : Page
	{
		public ResourceEntity money;

		public Text _txtUnitNum;
		public UnitImage[] unitImages;

		private Map.TransportSector _sector;

		public void SetData(Map.TransportSector sector)
		{
			_sector = sector;
		}

		void OnEnable()
		{
			Map.Changed += OnMapChanged;
		}

		void OnDisable()
		{
			Map.Changed -= OnMapChanged;
		}

		public void OnMapChanged()
		{
			// Replaces the stored sector with the current instance that has the same ID in the
			// updated map.
			_sector = Models.map.transportSectors.FirstOrDefault(v => v.sectorID == _sector.sectorID);
			if (_sector == null)
			{
				// no longer existent
				Dialog.Error(Models.i18n.Get("transportSector.alreadyLiberated"));
				Close();
				return;
			}

			if (_sector.IsBattleActive())
			{
				Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
				return;
			}

			int availability = UnitImage.SetAvailability(unitImages, _sector.units);
			_txtUnitNum.text = availability.ToString("N0");

			var loot = _sector.GetSectorLoot();
			// Only money is shown, since this page has a single resource field.
			money.SetValue(loot.money);
		}

		public void OnStartBattleClick()
		{
			Sound.BUTTON.Play();

			// As on the sector page, the battle uses the NPC profile "lobos" and the "default"
			// skin.
			var battleTargetModel = new BattleTargetModel(_sector.sectorID, new NpcProfile("lobos"), _sector.units, _sector.positions, "default");
			Transitions.FadeTo(Controllers.battle.GetBattleStart(battleTargetModel));
		}
		
		public override string GetTitle()
		{
			return Models.i18n.Get("transportSector.title");
		}

	}
}
