/*
 * A town view whose camera is the assigned generic camera controller, plus two nested view states
 * for a battle. BattleStartState hides open windows and shows the start HUD with the target.
 * BattlePlayState shows the play HUD with the battle result. The two states hand over to each
 * other: leaving start for play keeps the battle views, and entering play from start skips hiding
 * windows again. Any other exit clears the battle views and shows the feedback prefab.
 */
using drataVio;
using drataVio.core.actions;
using scene.ui;
using scene;
using scene.map;
using scene.map.patch;
using UnityEngine;
using UnityEngine.UI;
using battle;

namespace drataVio.town
{
    public class GenericTownController : AView
    {
        public GenericTownCameraController cameraController;

        protected override void DoInit()
        {
        }

        public sealed class BattlePlayState : AViewState
        {
            private readonly GetBattleInfo.Result _result;
            private readonly GenericBattleController _battleController;

            /// <summary>
            /// Both states take their view and camera state from the battle controller, so they
            /// share its camera setup.
            /// </summary>
            public BattlePlayState(GenericBattleController battleController, GetBattleInfo.Result result) : base(battleController.view, battleController.camStartState)
            {
                _result = result;
                _battleController = battleController;
            }

            protected override void DoEnter(IViewState origin)
            {
                // Coming from BattleStartState the windows are already hidden, since that state
                // hid them on entry.
                if (!(origin is BattleStartState))
                {
                    prefabs.Window.HideSilently();
                    prefabs.Fullscreen.HideKeepingHistory();
                }

                UiController.headUpDisplay.Show(HUDView.PLAY);
                _battleController.ShowPlay().SetData(_result);
            }

            protected override void DoLeave(IViewState target)
            {
                _battleController.HideViews();
                _battleController.Clear();
                prefabs.Feedback.Show();
            }
        }

        public sealed class BattleStartState : AViewState
        {
            private readonly BattleTargetModel _target;
            private readonly GenericBattleController _battleController;

            public BattleStartState(GenericBattleController battleController, BattleTargetModel target) : base(battleController.view, battleController.camStartState)
            {
                _target = target;
                _battleController = battleController;
            }

            protected override void DoEnter(IViewState origin)
            {
                prefabs.Window.HideSilently();
                prefabs.Fullscreen.HideKeepingHistory();
                UiController.headUpDisplay.Show(HUDView.START);
                _battleController.ShowStart().SetData(_target);
            }

            protected override void DoLeave(IViewState target)
            {
                // The views stay up when moving on to play, because BattlePlayState clears them
                // when it is left.
                if (!(target is BattlePlayState))
                {
                    _battleController.HideViews();
                    _battleController.Clear();
                    prefabs.Feedback.Show();
                }
            }
        }

        public override ACameraController GetCamera()
        {
            return cameraController;
        }
    }
}
