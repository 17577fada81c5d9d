/*
 * Prepares an attack before it is sent. The defender's units are placed from the target. The
 * player clicks start positions, which opens a unit page whose submit places, changes or removes a
 * unit there. The start button sends StartBattle with unit amounts and positions keyed by type. On
 * success it swaps this screen for battle playback. SetData must be called first; until then, town
 * changes do not refresh the counters.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using RSG;
using scene;
using scene.transitions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace battle.start
{
	public class BattleStartController : MonoBehaviour
	{
		public ABattleController battleController;
		public Button startButton;
		public Button closeButton;
		public BoosterController booster;

		public BattlePartyOverlayController opponentNamePlate;
		public BattlePartyOverlayController ownNamePlate;

		public StartPositionController[] attackerPositions;
		public PositionController[] defenderPositions;

		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;

		public GameObject introUserOverlay;
		public GameObject introFightOverlay;

		/// <summary>
		/// The target being attacked: its profile, units, positions, skin, sector and original
		/// battle ID.
		/// </summary>
		private BattleTargetModel _target;
		/// <summary>
		/// Set at the end of SetData, so OnTownChanged does nothing before positions exist.
		/// </summary>
		private bool _initialized;

		private void Awake()
		{
			for (int i = 0, c = attackerPositions.Length; i < c; i++)
			{
				// Position controllers are paired with the constants by array index, so
				// attackerPositions must not be longer than Models.con.battlePositions.
				attackerPositions[i].SetData(this, Models.con.battlePositions[i]);
			}

			for (int i = 0, c = defenderPositions.Length; i < c; i++)
			{
				defenderPositions[i].SetData(Models.con.defensePositions[i]);
			}
		}

		private void OnEnable()
		{
			Town.Changed += OnTownChanged;
			startButton.onClick.AddListener(OnStartBattleClick);
			battleController.view.GetCamera().OnCameraReady += battleController.RotateAllUnitUis;
		}

		private void OnDisable()
		{
			Town.Changed -= OnTownChanged;
			startButton.onClick.RemoveListener(OnStartBattleClick);
			battleController.view.GetCamera().OnCameraReady -= battleController.RotateAllUnitUis;
		}

		private void OnTownChanged()
		{
			if (_initialized) UpdateUiComponents();
		}

		public void SetData(BattleTargetModel target)
		{
			_target = target;
			InitPositions();
			UpdateUiComponents();
			_initialized = true;
		}

		private void InitPositions()
		{
			// Setup player data
			ownNamePlate.SetData(Models.user, 0);

			// The total enemy unit count, which each defender's UI also receives as its reference
			// total.
			int opponentCount = _target.units.Values.Sum();
			opponentNamePlate.SetData(_target.profile, opponentCount);

			ABattleController.UnitPrefabType type = battleController.GetUnitPrefabType(_target.profile);
			foreach (KeyValuePair<string, int> unit in _target.units)
			{
				string unitType = unit.Key;
				int unitAmount = unit.Value;

				// Spawn defending unit
				int position = _target.positions[unitType];
				PositionController positionController = defenderPositions[position];
				UnitModel unitModel = new UnitModel(BattlePartyType.OPPONENT, unitType, unitAmount);
				UnitController unitController = battleController.PlaceDefenseUnit(type, unitModel);
				// Defenders appear in place at once instead of running there, then face the attack
				// spawn point.
				unitController.WarpToPosition(positionController);
				unitController.FaceTo(battleController.battleSpawnPoint.transform);
				unitController.RotateUiToCamera(battleController.view.GetCamera());
				UnitUiController unitUiController = unitController.SetDisplayUi(unitUiDefenderPrefab);
				unitUiController.ShowFullInfo();
				// The enemy amount per unit is hidden on this screen.
				unitUiController.HideAmount();
				unitUiController.SetData(unitModel, opponentCount);
				unitUiController.SetSkin(_target.skin);
			}
			

			if (_target.profile is IUserProfile profile)
			{
				foreach (var unitController in battleController.defenseUnits)
				{
					unitController.SetGroupPatch(profile.group);
				}
			}

			// Every attacker slot starts with its bonus plate visible, since no own unit has been
			// placed yet.
			foreach (var position in attackerPositions)
			{
				position.ShowBonusPlate();
			}
		}

		public void OpenBattleStartUnitPage(StartPositionController position)
		{
			// if the player doesn't have any battle-units, we cannot mount anything
			if (UnitClass.BATTLE.GetUnitCount() <= 0)
			{
				Dialog.Error(Models.i18n.Get("errNoBattleUnits"));
				return;
			}

			// A unit already on this slot can always be edited, even when every unlocked type is
			// in use.
			UnitController unitController = battleController.GetBattleUnitByPosition(position);
			bool canMountUnits = unitController != null;

			// check if any unit type is unlocked that is not yet used
			foreach (Constants.Unit unit in Models.con.battleUnits)
			{
				if (!IsTypeAssigned(unit.type) && unit.IsUnlocked())
				{
					canMountUnits = true;
					break;
				}
			}

			if (!canMountUnits) return;

			// calc how many extra units can be set
			int alreadySetUnits = battleController.battleUnits.Sum(e => e.model.amount);
			// Example: with 100 battle units available and 60 placed across slots, up to 40 more
			// can be set. At 0 the page still opens for editing an occupied slot, but not for an
			// empty one.
			int maxSettableUnits = UnitClass.BATTLE.GetUnitCount() - alreadySetUnits;

			if (maxSettableUnits <= 0 && unitController == null) return;

			Window.Show<BattleStartUnitPage>(p =>
			{
				p.SetData(this, position, unitController, maxSettableUnits);
			});
		}

		/// <summary>
		/// Called back by the unit page; the counters and start button are refreshed after the slot
		/// changes.
		/// </summary>
		public void OnUnitPageSubmit(StartPositionController positionController, string unitType, int unitNumber)
		{
			SetUnitToPosition(positionController, unitType, unitNumber);
			UpdateUiComponents();
		}

		/**
		 * Places or returns a unit to the specified position
		 */
		private void SetUnitToPosition(StartPositionController positionController, string unitType, int unitNumber)
		{
			// check if position already has a unit
			UnitController unitController = battleController.GetBattleUnitByPosition(positionController);
			// Handles three cases. An amount of 0 removes the unit. The same type only changes the
			// amount, without a new spawn or a run. Another type replaces the old unit.
			if (unitController != null)
			{
				// if the player removes the unit, return it
				if (unitNumber == 0)
				{
					battleController.RemoveBattleUnit(unitController);
					positionController.ShowBonusPlate();
					return;
				}

				if (unitController.model.type == unitType)
				{
					unitController.model.amount = unitNumber;
					return;
				}

				// return old unit before placing a new one
				battleController.RemoveBattleUnit(unitController);
				positionController.ShowBonusPlate();
			}

			// An empty slot submitted with 0 needs nothing placed.
			if (unitNumber == 0) return;

			// place unit onto position
			UnitModel model = new UnitModel(BattlePartyType.OWN, unitType, unitNumber);
			unitController = battleController.PlaceBattleUnit(ABattleController.UnitPrefabType.PLAYER, model);
			// The new unit runs onto the slot and turns toward the defense spawn only after
			// arriving.
			unitController.RunToPosition(positionController).Then(() =>
			{
				unitController.TurnTo(battleController.defenseSpawnPoint.transform);
			}).Done();
			positionController.HideBonusPlate();

			unitController.RotateUiToCamera(battleController.view.GetCamera());
			UnitUiController unitUiController = unitController.SetDisplayUi(unitUiAttackerPrefab);
			unitUiController.ShowFullInfo();
			unitUiController.SetData(model, UnitClass.BATTLE.GetUnitCount());
			unitUiController.SetSkin(Models.user.currentSkin);
			// Units show the user's group patch only when the user has a group; otherwise the
			// patch is cleared with null.
			unitController.SetGroupPatch(Models.user.hasGroup ? Models.group : null);
		}

		private void OnStartBattleClick()
		{
			if (battleController.battleUnits.Count == 0) return;

			// The placed total is checked again against the current available count, which can
			// change after placement.
			if (battleController.battleUnits.Sum(e => e.model.amount) > UnitClass.BATTLE.GetUnitCount())
			{
				Dialog.Error(Models.i18n.Get("errUnitsExceedingMax"));
				return;
			}

			string[] activeBoosters = booster.GetActiveBoosters();

			// -1 is sent when the target is not a user profile.
			int userID = -1;
			if (_target.profile is IUserProfile u)
			{
				userID = u.userID;
			}

			// Both dictionaries are keyed by unit type, one entry per placed unit, giving amount
			// and slot position respectively.
			new StartBattle(
					new ActionButton(startButton),
					_target.sectorID,
					battleController.battleUnits.ToDictionary(e => e.model.type, e => e.model.amount),
					battleController.battleUnits.ToDictionary(e => e.model.type, e => e.position.con.position),
					activeBoosters,
					userID,
					_target.originalBattleID
				)
				.Run(
					result =>
					{
						// On success the play screen replaces this one, so going back from
						// playback does not return here; on failure this screen is left.
						Transitions.InstantReplace(Controllers.battle.GetBattlePlay(result));
					},
					(result) =>
					{
						Transitions.BackInstant();
					}
				);
		}

		private void UpdateUiComponents()
		{
			// Example: 100 available and 30 placed show start 100, losses 30 and current 70. The
			// start button is shown only while at least one unit is placed.
			int unitCount = battleController.battleUnits.Sum(e => e.model.amount);
			int maxUnits = UnitClass.BATTLE.GetUnitCount();

			ownNamePlate.start.text = maxUnits.ToString("N0");
			ownNamePlate.losses.text = unitCount.ToString("N0");
			ownNamePlate.current.text = (maxUnits - unitCount).ToString("N0");

			startButton.SetActive(unitCount > 0);
		}

		public bool IsTypeAssigned(string unitType)
		{
			return battleController.IsBattleUnitAssigned(unitType);
		}

		public void PrepareForIntro(bool introRunning)
		{
			closeButton.interactable = !introRunning;

			booster.SetActive(!introRunning);

			introUserOverlay.SetActive(introRunning);
		}

		/// <summary>
		/// The start button is toggled together with the fight overlay, overriding the visibility
		/// set by UpdateUiComponents.
		/// </summary>
		public void EnableFightOverlay(bool active)
		{
			startButton.SetActive(active);
			introFightOverlay.SetActive(active);
		}
	}
}
