/*
 * Switches a battle between its start and play views and drives the camera through three
 * inspector-assigned states. Each Show method hides both views before activating one, so at most
 * one view is visible at a time. The battle counts as active while either view's GameObject is
 * itself active. ResetCamera jumps straight to the start state, while the pan methods move toward
 * the middle and end states.
 */
using drataVio.core;
using UnityEngine;

namespace battle
{
	public class GenericBattleController : ABattleController
	{
		public start.BattleStartController battleStart;
		public play.BattlePlayController battlePlay;

		public scene.CameraState camStartState;
		public scene.CameraState camMiddleState;
		public scene.CameraState camEndState;

		public override start.BattleStartController ShowStart()
		{
			HideViews();
			battleStart.SetActive(true);
			return battleStart;
		}

		public override play.BattlePlayController ShowPlay()
		{
			HideViews();
			battlePlay.SetActive(true);
			return battlePlay;
		}

		public override void HideViews()
		{
			battlePlay.SetActive(false);
			battleStart.SetActive(false);
		}

		public override void Clear()
		{
			RemoveAllUnits();
		}

		public override bool IsActive()
		{
			return battlePlay.gameObject.activeSelf || battleStart.gameObject.activeSelf;
		}

		public override void ResetCamera()
		{
			view.GetCamera().SetState(camStartState);
		}

		public override void PanCameraToMiddle()
		{
			view.GetCamera().PanTo(camMiddleState);
		}

		public override void PanCameraToEnd()
		{
			view.GetCamera().PanTo(camEndState);
		}
	}
}
