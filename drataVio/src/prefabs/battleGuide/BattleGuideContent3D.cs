/*
 * Stages the 3D battle for a guide step. Unit prefabs are spawned at the left anchors for the
 * step's own unit and at the right anchors for the enemy, and each instance gets animation changes
 * scheduled on the shared promise timer. Every unit attacks after 1 to 2 seconds; the first `die`
 * units of a side then die at 6 to 7 seconds, while the rest go idle at 8 seconds and cheer at 9
 * to 10. Refresh and OnDisable first cancel every pending timer and destroy the spawned units, so
 * no old timer animates a unit from an earlier step.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio;
using RSG;
using UnityEngine;
using Random = UnityEngine.Random;

namespace prefabs.battleGuide
{
	public class BattleGuideContent3D : MonoBehaviour
	{
		[SerializeField] private BattleGuideUnit[] unitPrefabs;
		[SerializeField] private Transform[] leftPositions;
		[SerializeField] private Transform[] rightPositions;

		private readonly List<IPromise> _promises = new List<IPromise>();
		/// <summary>
		/// Delays are in seconds; each random one is drawn with Random.Range between its MIN and
		/// MAX.
		/// </summary>
		private static float ATTACK_DELAY_MIN = 1f;
		private static float ATTACK_DELAY_MAX = 2f;
		private static float DIE_DELAY_MIN = 6f;
		private static float DIE_DELAY_MAX = 7f;
		private static float IDLE_DELAY = 8f;
		private static float CHEER_DELAY_MIN = 9f;
		private static float CHEER_DELAY_MAX = 10f;

		private void OnDisable()
		{
			CleanUp();
		}

		public void Refresh(BattleGuideScenario.Chapter.Step state)
		{
			CleanUp();
			CreateUnitsWithDelayedActions(state.GetUnit(), leftPositions);
			CreateUnitsWithDelayedActions(state.GetEnemy(), rightPositions);
		}

		private void CreateUnitsWithDelayedActions(BattleGuideScenario.Unit unit, Transform[] positions)
		{
			// The prefab is matched by its lower-cased name against unit.type; First throws if
			// none matches.
			var prefab = unitPrefabs.First(e => e.name.ToLower() == unit.type);
			var i = 0;
			// One instance per anchor, so the positions array needs at least unit.num entries.
			for (var n = 0; n < unit.num; n++)
			{
				var u = Instantiate(prefab, positions[n]);

				// Every promise is stored in _promises so that CleanUp can cancel it.
				var attack = App.promiseTimer.WaitFor(Random.Range(ATTACK_DELAY_MIN, ATTACK_DELAY_MAX));
				attack.Then(() => u.UpdateAnimationState(BattleGuideUnit.State.Attacks)).Done();
				_promises.Add(attack);

				// i counts the units spawned so far. With num 3 and die 1, unit 0 dies, while
				// units 1 and 2 idle and then cheer.
				if (unit.die > i++)
				{
					var die = App.promiseTimer.WaitFor(Random.Range(DIE_DELAY_MIN, DIE_DELAY_MAX));
					die.Then(() => u.UpdateAnimationState(BattleGuideUnit.State.Die)).Done();
					_promises.Add(die);
				}
				else
				{
					// slow down IDLE and CHEER:
					var idle = App.promiseTimer.WaitFor(IDLE_DELAY);
					idle.Then(() => u.UpdateAnimationState(BattleGuideUnit.State.Idle));
					_promises.Add(idle);

					var cheer = App.promiseTimer.WaitFor(Random.Range(CHEER_DELAY_MIN, CHEER_DELAY_MAX));
					cheer.Then(() => u.UpdateAnimationState(BattleGuideUnit.State.Cheer));
					_promises.Add(cheer);
				}
			}
		}

		private void CleanUp()
		{
			// We need to clear out old creeps 
			foreach (var promise in _promises)
			{
				App.promiseTimer.Cancel(promise);
			}
			_promises.Clear();

			ClearPosition(leftPositions);
			ClearPosition(rightPositions);
		}

		private void ClearPosition(Transform[] positions)
		{
			foreach (var pos in positions)
			{
				// Removes one unit per anchor, matching the one instance parented there at spawn.
				var g = pos.GetComponentInChildren<BattleGuideUnit>();
				if (g)
				{
					Destroy(g.gameObject);
				}
			}
		}
	}
}
