using battle.start;
using drataVio.core;
using drataVio.town;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// Battle view for special events. The camera is placed once and never panned, because the
	/// event is a single token act.
	/// </summary>
	public class SpecialEventBattleController : ABattleController
	{
		public play.BattlePlayController battlePlay;
		public BattleStartController battleStart;

		public override play.BattlePlayController ShowPlay()
		{
			HideViews();
			battlePlay.gameObject.SetActive(true);
			return battlePlay;
		}

		public override BattleStartController ShowStart()
		{
			HideViews();
			battleStart.gameObject.SetActive(true);
			return battleStart;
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
			// Snaps the camera to the special-event state. The two pan methods below leave it
			// there.
			view.GetCamera().SetState(TownCameraController.STATE_BATTLE_SPECIAL_EVENT);
		}

		public override void PanCameraToMiddle()
		{
			// no need to PAN as it always is the one token act
		}

		public override void PanCameraToEnd()
		{
			// no need to PAN as it always is the one token act
		}
	}
}
