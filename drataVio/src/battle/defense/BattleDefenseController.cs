/*
 * Lets the player place town defense units on fixed battle positions, compares the placement with
 * the saved town, and saves it to the server. Awake binds each position to its constant. Town
 * change events rebuild the placement only while _allowTownChanges is true. UpdateState clears
 * that flag whenever placed units or boosters differ from the saved town, so incoming town updates
 * cannot overwrite unsaved edits. A click on a position opens the unit page, and its submit
 * returns through OnUnitPageSubmit into SetUnitToPosition, which then refreshes the counters and
 * the save state.
 */
namespace battle.defense {
	using System;
	using System.Linq;
	using core;
	using drataVio;
	using drataVio.core;
	using drataVio.core.actions;
	using drataVio.models;
	using drataVio.models.profiles;
	using prefabs;
	using scene;
	using scene.audio;
	using UnityEngine;
	using UnityEngine.UI;

	public class BattleDefenseController : MonoBehaviour {
		public ABattleController battleController;
		public DefensePositionController[] positions;
		public Transform defaultShootAtPoint;
		public BattlePartyOverlayController ownNamePlate;
		public Button saveButton;
		public GameObject saveStateImage;
		public prefabs.BoosterController booster;
		public UnitUiController unitUiDefenderPrefab;
		private bool _allowTownChanges;

		private void Awake() {
			for (var i = 0; i < positions.Length; i++) {
				// The positions array and Models.con.defensePositions are paired by index, so the
				// constants list needs at least as many entries as there are positions.
				positions[i].SetData(this, Models.con.defensePositions[i]);
			}
		}

		private void OnEnable() {
			// Reset on every enable, so the first town change after enabling always rebuilds the
			// placement.
			_allowTownChanges = true;
			// Every subscription here is removed in OnDisable, which keeps repeated enable and
			// disable cycles from stacking handlers.
			battleController.view.GetCamera().OnCameraReady += battleController.RotateAllUnitUis;
			ChangeEventSource<Town>.Changed += OnTownChanged;
			prefabs.BoosterButtonController.Changed += OnBoosterChanged;
		}

		private void OnDisable() {
			battleController.view.GetCamera().OnCameraReady -= battleController.RotateAllUnitUis;
			ChangeEventSource<Town>.Changed -= OnTownChanged;
			prefabs.BoosterButtonController.Changed -= OnBoosterChanged;
		}

		private void OnTownChanged() {
			if (!_allowTownChanges) {
				return;
			}
			InitPositions();
			UpdateUiComponents();
			UpdateState();
		}

		private void OnBoosterChanged() {
			UpdateState();
		}

		private void UpdateState() {
			// Placement counts as saved only when neither the units nor the booster differ from
			// the server state; the save-state image shows exactly that.
			_allowTownChanges = !UnitsDirty() && !booster.dirty;
			saveStateImage.SetActive(_allowTownChanges);
		}

		/// <summary>
		/// Dirty if any placed unit's amount or position index differs from the town's values for
		/// its type. Example: the town holds 5 knights at index 2 and 0 archers, and one knight
		/// unit of 5 stands at index 2; the counts are 1 == 1, so the result is false.
		/// </summary>
		private bool UnitsDirty() {
			foreach (var unitController in battleController.defenseUnits) {
				if (unitController.model.amount != Models.town.defenseUnits[unitController.model.type]) {
					return true;
				}
				if (unitController.position.con.position != Models.town.defensePositions[unitController.model.type]) {
					return true;
				}
			}
			// Also catches types that are saved in the town but not placed here, because only town
			// entries with an amount above zero are counted.
			return Models.town.GetDefenseUnits().Count(e => e.Value > 0) != battleController.defenseUnits.Count;
		}

		private void InitPositions() {
			ownNamePlate.SetData(Models.user, 0);
			foreach (var defenseUnit in Models.town.GetDefenseUnits()) {
				// The town's defensePositions maps each unit type to an index into positions.
				SetUnitToPosition(positions[Models.town.defensePositions[defenseUnit.Key]], defenseUnit.Key, defenseUnit.Value);
			}
		}

		private void UpdateUiComponents() {
			// Despite its name, totalLosses is the sum of all placed amounts. Example: 100 owned,
			// with placed stacks of 30 and 20, shows start 100, losses 50 and current 50.
			var totalLosses = battleController.defenseUnits.Sum(e => e.model.amount);
			var unitMax = UnitClass.DEFENSE.GetUnitCount();
			ownNamePlate.start.text = unitMax.ToString("N0");
			ownNamePlate.losses.text = totalLosses.ToString("N0");
			ownNamePlate.current.text = (unitMax - totalLosses).ToString("N0");
			saveButton.SetActive(totalLosses > 0);
		}

		public void OpenBattleDefenceUnitPage(DefensePositionController position) {
			// With no defense units owned, an error is shown instead of the page.
			if (UnitClass.DEFENSE.GetUnitCount() <= 0) {
				Dialog.Error(Models.i18n.Get("errNoDefenseUnits"));
				return;
			}
			var unitController = battleController.GetDefenseUnitByPosition(position);
			// The page is useful if this position already holds a unit (to edit or remove it) or
			// if some unlocked type is not yet placed anywhere.
			var hasUnitsAvailable = unitController != null;
			foreach (var unitConstant in Models.con.defenseUnits) {
				if (IsTypeAssigned(unitConstant.type) || !unitConstant.IsUnlocked()) {
					continue;
				}
				hasUnitsAvailable = true;
				break;
			}

			if (!hasUnitsAvailable) {
				return;
			}

			var totalLosses = battleController.defenseUnits.Sum(e => e.model.amount);

			// Units still free to place. Example: 100 owned with 80 placed leaves 20. An empty
			// slot with nothing left stays closed, but an occupied slot still opens so it can be
			// reduced or cleared.
			var maxUnits = UnitClass.DEFENSE.GetUnitCount() - totalLosses;
			if (maxUnits <= 0 && unitController == null) {
				return;
			}
			Window.Show<BattleDefenseUnitPage>(p => { p.SetData(this, position, unitController, maxUnits); });
		}

		/// <summary>
		/// Callback from BattleDefenseUnitPage once the player confirms a type and amount.
		/// </summary>
		public void OnUnitPageSubmit(DefensePositionController positionController, string unitType, int unitNumber) {
			SetUnitToPosition(positionController, unitType, unitNumber);
			UpdateUiComponents();
			UpdateState();
		}

		/// <summary>
		/// Three cases for an occupied slot: amount 0 removes the unit; the same type only changes
		/// its amount; another type removes the old unit and falls through to place a new one. The
		/// bonus plate is visible exactly when the slot is empty.
		/// </summary>
		private void SetUnitToPosition(DefensePositionController positionController, string unitType, int unitNumber) {
			var unitController = battleController.GetDefenseUnitByPosition(positionController);
			if (unitController != null) {
				if (unitNumber == 0) {
					battleController.RemoveDefenseUnit(unitController);
					positionController.ShowBonusPlate();
					return;
				}
				if (unitController.model.type == unitType) {
					unitController.model.amount = unitNumber;
					return;
				}
				battleController.RemoveDefenseUnit(unitController);
				positionController.ShowBonusPlate();
			}

			if (unitNumber == 0) {
				return;
			}

			var unitModel = new UnitModel(BattlePartyType.OWN, unitType, unitNumber);
			unitController = battleController.PlaceDefenseUnit(ABattleController.UnitPrefabType.PLAYER, unitModel);
			// The unit runs to the slot first and only turns toward the default target once the
			// run promise resolves.
			unitController.RunToPosition(positionController).Then(() => unitController.TurnTo(defaultShootAtPoint)).Done();
			positionController.HideBonusPlate();
			unitController.RotateUiToCamera(battleController.view.GetCamera());
			var unitUiController = unitController.SetDisplayUi(unitUiDefenderPrefab);
			unitUiController.ShowAmount();
			unitUiController.ShowFullInfo();
			// The UI gets the total defense count as its reference for the amount it shows.
			unitUiController.SetData(unitModel, UnitClass.DEFENSE.GetUnitCount());
			unitUiController.SetSkin(Models.user.currentSkin);
		}

		public void OnSaveDefenseClick() {
			Sound.BUTTON.Play();
			SetTownDefense();
		}

		private void SetTownDefense() {
			// An empty placement is never sent.
			if (battleController.defenseUnits.Count == 0) {
				return;
			}

			// Nothing is sent when the placement already matches the town and the boosters are
			// unchanged.
			if (!UnitsDirty() && !booster.dirty) {
				return;
			}

			// Re-enabled before the request so the town update that follows the save rebuilds the
			// view.
			_allowTownChanges = true;
			var boosters = booster.GetActiveBoosters();
			// Amounts and position indexes are both keyed by unit type; ToDictionary throws if a
			// type appears twice.
			new SetTownDefense(new ActionButton(saveButton), battleController.defenseUnits.ToDictionary(e => e.model.type, e => e.model.amount), battleController.defenseUnits.ToDictionary(e => e.model.type, e => e.position.con.position), boosters).Run();
		}

		public bool IsTypeAssigned(string unitType) {
			return battleController.IsDefenseUnitAssigned(unitType);
		}
	}

}
