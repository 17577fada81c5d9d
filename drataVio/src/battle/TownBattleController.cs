/*
 * Runs a town battle through three views: start, play and defense. Each Show method hides all
 * three before activating one, so only one view is visible at a time. The battle counts as active
 * while any view's GameObject is itself active. Camera placement uses fixed town camera states
 * rather than inspector fields: ResetCamera snaps to the battle start state, and the pan methods
 * move to the middle and end states.
 */
using battle.defense;
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.town;
using UnityEngine;

namespace battle
{
	public class TownBattleController : ABattleController
	{
		public BattleStartController battleStart;
		public BattlePlayController battlePlay;
		public BattleDefenseController battleDefense;

		public override BattleStartController ShowStart()
		{
			HideViews();
			battleStart.SetActive(true);
			return battleStart;
		}

		public override BattlePlayController ShowPlay()
		{
			HideViews();
			battlePlay.SetActive(true);
			return battlePlay;
		}

		public BattleDefenseController ShowDefense()
		{
			HideViews();
			battleDefense.gameObject.SetActive(true);
			return battleDefense;
		}

		public override void HideViews()
		{
			battlePlay.SetActive(false);
			battleStart.SetActive(false);
			battleDefense.SetActive(false);
		}

		public override void Clear()
		{
			RemoveAllUnits();
		}

		public override bool IsActive()
		{
			return battlePlay.gameObject.activeSelf || battleStart.gameObject.activeSelf || battleDefense.gameObject.activeSelf;
		}

		public override void ResetCamera()
		{
			view.GetCamera().SetState(TownCameraController.STATE_BATTLE_START);
		}

		public override void PanCameraToMiddle()
		{
			view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_MIDDLE);
		}

		public override void PanCameraToEnd()
		{
			view.GetCamera().PanTo(TownCameraController.STATE_BATTLE_END);
		}
	}
}
