/*
 * Plays back a finished or running battle from server data. SetData places both sides' units from
 * the battle info and fills the name plates. It then runs a BattlePlay, which chains a short
 * delay, a wait for units to arrive, the recorded turns, a wait for the server to declare the end,
 * and a winners' cheer, all timed by one PromiseTimer driven from Update. Server battle reports
 * for the same battle replace the stored info while the playback waits. When playback ends, the
 * screen either opens the battle report or goes back, depending on whether the battle was still
 * live when opened and the player did not close it early.
 */
using System;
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
using scene.audio;
using scene.transitions;
using UnityEngine;
using UnityEngine.UI;

namespace battle.play
{
	public class BattlePlayController : MonoBehaviour
	{
		public ABattleController battleController;
		public Button closeButton;
		public GameObject introUserOverlay;

		/// <summary>
		/// Holds one start slot's positions for each battle stage; index 0 is the spawn position,
		/// and 1 and 2 are the spots units run to when the stage switches.
		/// </summary>
		[Serializable]
		public class StagePositions
		{
			public PositionController[] stages;
		}

		/// <summary>
		/// Indexed by the slot number taken from the battle info's positions; element i is bound to
		/// Models.con.battlePositions[i] in Awake, so both arrays must line up.
		/// </summary>
		public StagePositions[] battlePositions;
		public StagePositions[] defensePositions;

		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;

		public BattlePartyOverlayController opponentNamePlate;
		public BattlePartyOverlayController ownNamePlate;

		/// <summary>
		/// Current battle info; replaced by matching BattleReportEvents, which is what lets
		/// WaitForBattleEnd see the winner and end time change.
		/// </summary>
		private GetBattleInfo.Result _bi;

		private bool _isAttacker;
		/// <summary>
		/// True when the battle had no winner yet or its end time was still in the future at
		/// SetData; only then is the battle report shown at the end, and closing or timing out
		/// clears it.
		/// </summary>
		private bool _isLiveBattle;
		/// <summary>
		/// Only advances through Update, so every delay and poll in the playback runs on frame time
		/// and stops while this component is inactive.
		/// </summary>
		private PromiseTimer _promiseTimer = new PromiseTimer();

		private void Awake()
		{
			for (int i = 0, c = battlePositions.Length; i < c; i++)
			{
				// Array.ForEach runs at once, so each lambda still sees the current i.
				Array.ForEach(battlePositions[i].stages, (pc) => { pc.SetData(Models.con.battlePositions[i]); });
			}

			for (int i = 0, c = defensePositions.Length; i < c; i++)
			{
				Array.ForEach(defensePositions[i].stages, (pc) => { pc.SetData(Models.con.defensePositions[i]); });
			}
		}

		private void OnEnable()
		{
			MusicTrack.BATTLE.Play();
			BattleReportEvent.On += OnBattleReportEvent;
			// The camera reports when it is ready so all unit UIs can be turned toward it;
			// OnDisable removes the same handler.
			battleController.view.GetCamera().OnCameraReady += battleController.RotateAllUnitUis;
		}

		private void OnDisable()
		{
			MusicTrack.DEFAULT.Play();
			BattleReportEvent.On -= OnBattleReportEvent;
			battleController.view.GetCamera().OnCameraReady -= battleController.RotateAllUnitUis;
		}

		private void Update()
		{
			_promiseTimer.Update(Time.deltaTime);
		}

		private void OnBattleReportEvent(BattleReportEvent e)
		{
			// Reports for other battles are ignored; a matching one replaces the whole info
			// object, including winner and dtEnd.
			if (_bi.battleID == e.battle.battleID)
			{
				_bi = e.battle;
			}
		}

		public void SetData(GetBattleInfo.Result bi)
		{
			// A fresh timer means Update drives only the waits created from here on.
			_promiseTimer = new PromiseTimer();
			_bi = bi;

			// Null-conditional gives a null userID when the attacker is not a user profile, so the
			// comparison is false and the viewer is treated as defender.
			_isAttacker = (_bi.attacker as IUserProfile)?.userID == Models.user.userID;
			_isLiveBattle = _bi.winner == "none" || _bi.dtEnd > App.ServerNow;

			SetupAttacker();
			SetupDefender();

			SetupOverlayUi();

			// A PromiseCancelledException is swallowed silently. Any other failure, such as the
			// timeout thrown by WaitForBattleEnd, shows the timed-out dialog and goes back without
			// the report.
			new BattlePlay(this, _bi.battle.turns).Run()
				.Then(OnFinishBattlePlay)
				.Catch((ex) =>
				{
					if (ex is PromiseCancelledException) return;
					Dialog.Error(Models.i18n.Get("battleTimedOut"), () =>
					{
						_isLiveBattle = false;
						Transitions.BackInstant();
					});
				})
				.Done();
		}

		private void SetupAttacker()
		{
			// The attacker side is OWN only when the viewer is the attacker; SetupDefender uses
			// the reverse, so each battle has exactly one OWN side.
			BattlePartyType battlePartyType = _isAttacker ? BattlePartyType.OWN : BattlePartyType.OPPONENT;
			ABattleController.UnitPrefabType type = battleController.GetUnitPrefabType(_bi.attacker);

			IUserProfile attackerProfile = _bi.attacker as IUserProfile;

			foreach (KeyValuePair<string, int> unitPair in _bi.battle.attacker.startUnits)
			{
				// Spawn attacker unit
				UnitModel unitModel = new UnitModel(battlePartyType, unitPair.Key, unitPair.Value);
				UnitController unitController = battleController.PlaceBattleUnit(type, unitModel);
				// The unit's slot comes from the attacker's positions map by unit type, and
				// stages[0] is that slot's first-stage spot.
				PositionController initialPosition = battlePositions[_bi.battle.attacker.positions[unitModel.type]].stages[0];
				// Attackers run to their spot and then turn toward the defense spawn point;
				// defenders do the mirror image.
				MoveToInitialPosition(unitController, initialPosition, battleController.defenseSpawnPoint.transform);
				unitController.RotateUiToCamera(battleController.view.GetCamera());
				UnitUiController unitUiController = unitController.SetDisplayUi(unitUiAttackerPrefab);
				SetupUnitUi(unitUiController, unitModel, _bi.battle.attacker);

				if (attackerProfile != null)
				{
					unitController.SetGroupPatch(attackerProfile.group);
				}
			}
		}

		private void SetupDefender()
		{
			BattlePartyType battlePartyType = _isAttacker ? BattlePartyType.OPPONENT : BattlePartyType.OWN;
			ABattleController.UnitPrefabType type = battleController.GetUnitPrefabType(_bi.defender);
			IUserProfile defenderProfile = _bi.defender as IUserProfile;

			// if we view our own history entry for defense, HP might change according to server report
			// we need to have a look if our own defense units have changed in between
			// and re-setup the defense if so
			if (defenderProfile != null)
			{
				// Collected first and removed afterwards, because removing inside the loop would
				// change battleController.defenseUnits while it is being enumerated.
				List<UnitController> missingOrModifiedDefenseUnits = new List<UnitController>();
				foreach (UnitController defenseUnit in battleController.defenseUnits)
				{
					// Example: a local unit with startAmount 20 at slot 1, where the server lists
					// 15, is removed. A type the server does not list gets -1 and is removed as
					// well.
					int unitAmount = _bi.battle.defender.startUnits.TryGetValue(defenseUnit.model.type, out int amount)
						? amount
						: -1;
					// The position is only looked up when the server amount is positive; otherwise
					// -1 is used, so a unit present with zero amount still mismatches.
					int unitPosition = unitAmount > 0 && _bi.battle.defender.positions.TryGetValue(defenseUnit.model.type, out int position)
						? position
						: -1;

					if (defenseUnit.model.startAmount != unitAmount || defenseUnit.position.con.position != unitPosition) {
						missingOrModifiedDefenseUnits.Add(defenseUnit);
					}
				}

				foreach (var defenseUnit in missingOrModifiedDefenseUnits)
				{
					battleController.RemoveDefenseUnit(defenseUnit);
				}
			}

			foreach (KeyValuePair<string, int> unitPair in _bi.battle.defender.startUnits)
			{
				// Spawn defending unit
				UnitModel unitModel = new UnitModel(battlePartyType, unitPair.Key, unitPair.Value);
				UnitController unitController = battleController.PlaceDefenseUnit(type, unitModel);
				// Defender slots index into defensePositions through the defender's own positions
				// map.
				PositionController initialPosition = defensePositions[_bi.battle.defender.positions[unitModel.type]].stages[0];
				MoveToInitialPosition(unitController, initialPosition, battleController.battleSpawnPoint.transform);
				unitController.RotateUiToCamera(battleController.view.GetCamera());
				UnitUiController unitUiController = unitController.SetDisplayUi(unitUiDefenderPrefab);
				SetupUnitUi(unitUiController, unitModel, _bi.battle.defender);

				if (defenderProfile != null)
				{
					unitController.SetGroupPatch(defenderProfile.group);
				}
			}
		}

		/**
		 * Lässt eine Unit zur StartPosition laufen, und wendet sie anschließend dem Ziel-Transform zu
		 */
		void MoveToInitialPosition(UnitController unit, PositionController initialPosition, Transform target)
		{
			unit.RunToPosition(initialPosition)
				.Then(() => { unit.TurnTo(target.transform); })
				.Done();
		}

		private void SetupUnitUi(UnitUiController unitUiController, UnitModel unitModel, GetBattleInfo.BattleTeam team)
		{
			// Set UI
			if (_bi.winner != "none")
			{
				unitUiController.ShowFullInfo();
			}
			else
			{
				unitUiController.ShowSmallInfo();
			}

			unitUiController.ShowAmount();
			unitUiController.SetData(unitModel);
			unitUiController.SetSkin(team.skin);
		}

		private void ShowBattleReport()
		{
			// The report for this battle is discarded from Feedback before it is shown fullscreen,
			// and the play screen is then left at once beneath it.
			Feedback.DiscardBattleReport(_bi.battleID);
			Fullscreen.Show<BattleReport>((p) => { p.InitWithAnimation(_bi); });

			Transitions.BackInstant();
		}

		private void SetupOverlayUi()
		{
			// Attacker data always goes to ownNamePlate and defender data to opponentNamePlate,
			// whatever _isAttacker is.
			ownNamePlate.SetData(_bi.attacker, battleController.battleUnits, _bi.battle.attacker.boosters);
			opponentNamePlate.SetData(_bi.defender, battleController.defenseUnits, _bi.battle.defender.boosters);
		}

		private IPromise OnFinishBattlePlay()
		{
			if (_isLiveBattle)
			{
				ShowBattleReport();
			}
			else
			{
				Transitions.BackInstant();
			}

			// Already resolved, so the Then chain in SetData ends right after the transition
			// starts.
			return Promise.Resolved();
		}

		public void OnCloseClick()
		{
			// Clearing the flag here means a later OnFinishBattlePlay will not open the report.
			_isLiveBattle = false;
			Transitions.BackInstant();
		}

		public void PrepareForIntro(bool introRunning)
		{
			closeButton.interactable = !introRunning;
			introUserOverlay.SetActive(introRunning);
		}

		private IPromise SwitchBattleStage(int stageIndex)
		{
			// Only stage indices 1 and 2 move the camera; other indices just move the units.
			var promises = new List<IPromise>();

			if (stageIndex == 1)
			{
				battleController.PanCameraToMiddle();
			}
			else if (stageIndex == 2)
			{
				battleController.PanCameraToEnd();
			}

			foreach (var unit in battleController.battleUnits)
			{
				// Dead units stay where they fell; only living ones are sent to the new stage spot
				// of their own slot.
				if (unit.dead) continue;
				var positionIndex = unit.position.con.position;
				promises.Add(unit.RunToPosition(battlePositions[positionIndex].stages[stageIndex]));
			}

			return Promise.All(promises);
		}

		private IPromise SwitchDefenseStage(int stageIndex)
		{
			var promises = new List<IPromise>();

			foreach (var unit in battleController.defenseUnits)
			{
				if (unit.dead) continue;
				var positionIndex = unit.position.con.position;
				promises.Add(unit.RunToPosition(defensePositions[positionIndex].stages[stageIndex]));
			}

			return Promise.All(promises);
		}

		/**
		 * Die Klasse ist für das ablaufen des Battles verantwortlich.
		 */
		private class BattlePlay
		{
			/// <summary>
			/// Runs one playback over the recorded turns; _stageIndex counts stage switches,
			/// starting at 0.
			/// </summary>
			private readonly BattlePlayController _controller;
			private readonly GetBattleInfo.TurnStruct[] _turns;
			private int _stageIndex;

			/// <summary>
			/// Length of each shot animation in seconds; every shot in a shooter's queue takes this
			/// long.
			/// </summary>
			private const float BATTLE_SUBTURN_SEC = 2.5f;

			public BattlePlay(BattlePlayController controller, GetBattleInfo.TurnStruct[] turns)
			{
				_controller = controller;
				_turns = turns;
				_stageIndex = 0;
			}

			/**
			 *	Runs the battle and returns a promise that resolves after the battle ran fully and the battle report is
			 *	ready to be shown
			 */
			public IPromise Run()
			{
				// Insert delay so players have time to watch behind them if it's an attack from them
				return _controller._promiseTimer.WaitFor(1f)
					.Then(WaitForUnitsToReachPositions)
					.Then(GenerateBattleTurnSequence)
					.Then(_controller._promiseTimer.WaitForFunc(3f))
					.Then(WaitForBattleEnd)
					.Then(MakeWinnersCheer);
			}

			/// <summary>
			/// Returns a deferred shot, so Promise.Sequence can start each one only after the
			/// previous finishes. Damage is applied after the animation, using the shooter's unit
			/// constants.
			/// </summary>
			private Func<IPromise> Shoot(UnitController shooter, UnitController target, int damage)
			{
				return () =>
				{
					return shooter.ShootAt(target, BATTLE_SUBTURN_SEC).Then(() =>
					{
						target.model.ApplyDamage(Models.con.units[shooter.model.type], damage);
					});
				};
			}

			private IPromise GenerateBattleTurnSequence()
			{
				// Da Unit-Reihenfolge alphabetisch geändert wurde, und ein Feld eine Unit braucht, gibt es
				// an dieser Stelle hier nur noch diese 6 Zeilen.
				UnitController[] battleUnitsByIndex = Array.ConvertAll(Models.con.battleUnits,
					(u) =>
					{
						return _controller.battleController.battleUnits.FirstOrDefault((v) => v.model.type == u.type);
					});
				UnitController[] defenseUnitsByIndex = Array.ConvertAll(Models.con.defenseUnits,
					(u) =>
					{
						return _controller.battleController.defenseUnits.FirstOrDefault((v) => v.model.type == u.type);
					});

				// Stage switches follow turn 0 (when there are at least 2 turns) and turn 2 (at
				// least 4 turns). With 5 turns both switches happen; with 3 turns only the first;
				// with 1 turn none.
				int stage1Index = _turns.Length >= 2 ? 0 : -1;
				int stage2Index = _turns.Length >= 4 ? 2 : -1;

				// Turns sind im Format [turncount...[x, y, dmg]] verpackt, im Prinzip eine Matrix von Kämpfen.
				// In jedem Battleslot kann nur ein Unit-vs-Unit stattfinden
				List<Func<IPromise>> turnPlays = new List<Func<IPromise>>(_turns.Length);
				for (int i = 0; i < _turns.Length; i++)
				{
					GetBattleInfo.TurnStruct turn = _turns[i];

					// Each entry is [shooter, target, damage]. Grouping by shooter index gives
					// each unit one queue that fires its shots in order.
					IEnumerable<IGrouping<int, Func<IPromise>>> attPFunctions = turn.a.GroupBy((e) => e[0],
						(e) =>
						{
							return Shoot(battleUnitsByIndex[e[0]], defenseUnitsByIndex[e[1]], e[2]);
						});
					IEnumerable<IGrouping<int, Func<IPromise>>> defPFunctions = turn.d.GroupBy((e) => e[0],
						(e) =>
						{
							return Shoot(defenseUnitsByIndex[e[0]], battleUnitsByIndex[e[1]], e[2]);
						});
					// Select is lazy, so no shot starts here; the Promise.Sequence calls run when
					// Promise.All enumerates unitPlays inside the turn's function. All shooter
					// queues of both sides then play at the same time.
					IEnumerable<IPromise> unitPlays = attPFunctions.Concat(defPFunctions).Select(
						(e) =>
						{
							return Promise.Sequence(e);
						});

					if (i == stage1Index || i == stage2Index)
					{
						turnPlays.Add(() => { return Promise.All(unitPlays).Then(SwitchStage); });
					}
					else
					{
						turnPlays.Add(() => { return Promise.All(unitPlays); });
					}
				}

				// Turns play one after another, and each waits for its slowest shooter queue.
				return Promise.Sequence(turnPlays);
			}

			/// <summary>
			/// Defenders move first; attackers start 0.5 seconds later with the same stage index.
			/// The promise resolves when both groups have arrived.
			/// </summary>
			private IPromise SwitchStage()
			{
				_stageIndex++;

				return Promise.All(
					_controller.SwitchDefenseStage(_stageIndex),
					_controller._promiseTimer.WaitFor(0.5f).Then(() => _controller.SwitchBattleStage(_stageIndex))
				);
			}

			/** Wait for all units to reach their positions */
			private IPromise WaitForUnitsToReachPositions()
			{
				//wait for units move animation to complete is important for preventing muliti-execution of shooting logic
				IEnumerable<IPromise> battleUnitPromises =
					_controller.battleController.battleUnits.Select((e) => { return e.GetRunningPromise(); });
				// Each unit's current run promise is awaited, which covers the runs started by the
				// Setup methods.
				IEnumerable<IPromise> defenseUnitPromises =
					_controller.battleController.defenseUnits.Select((e) => { return e.GetRunningPromise(); });
				return Promise.All(battleUnitPromises.Concat(defenseUnitPromises));
			}

			private IPromise WaitForBattleEnd()
			{
				// Polls every frame until a matching report gives the battle a winner and an end
				// time that has passed. After 10 seconds it throws, and the Catch in SetData turns
				// that into the timed-out dialog.
				return _controller._promiseTimer.WaitUntil((td) =>
				{
					if (td.elapsedTime >= 10f)
					{
						throw new Exception("WaitForBattleEnd() timed out");
					}

					return _controller._bi.winner != "none" && _controller._bi.dtEnd <= App.ServerNow;
				});
			}

			private IPromise MakeWinnersCheer()
			{
				// Only the exact value "attacker" picks the battle units; any other winner value
				// makes the defense units cheer.
				foreach (UnitController c in _controller._bi.winner == "attacker" ? _controller.battleController.battleUnits : _controller.battleController.defenseUnits)
				{
					c.MaybeCheer();
				}

				// This delay is the last step of the chain before OnFinishBattlePlay runs.
				return _controller._promiseTimer.WaitFor(3.7f);
			}
		}
	}
}
