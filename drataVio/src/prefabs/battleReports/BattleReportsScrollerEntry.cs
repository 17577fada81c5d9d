/*
 * Defines the row views for the three battle scrollers. The generic base stores the entry, passes
 * this row's opponent view to the entry's opponent through Accept, and then lets the subclass
 * render. Report and group war rows render the state column and loot, and fetch battle details on
 * click. Revenge rows show loot and a countdown to the revenge deadline, and their button fetches
 * the revenge opponent. A revenge row keeps one timer and drops it on re-render and on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.transitions;
using Color = UnityEngine.Color;

namespace prefabs.battleReports {
    public abstract class ABattleReportsEntry<T> : InfiniteScroller<T>.Entry where T : GetBattles.AEntry {
        public BattleReportsOpponentView opponent;
        public BattleReportsLoot loot;
        protected T _entry;
        /// <summary>
        /// This reads from _entry, so it is only valid after SetData has run.
        /// </summary>
        public int battleID => _entry.battleID;

        public override void SetData(T data) {
            _entry = data;
            // The opponent view is filled before RenderView, so a subclass's render sees the
            // header already set.
            _entry.opponent.Accept(opponent);
            RenderView();
        }

        protected abstract void RenderView();
    }

    public abstract class AReportsEntry<T> : ABattleReportsEntry<T> where T : GetBattles.AExtEntry {
        public BattleReportsState state;

        public void OnDetailsButtonClick() {
            Sound.BUTTON.Play();
            new GetBattleInfo(_entry.battleID).Run(result => {
                // If the fetched result's winner is the string "none", the view fades to battle
                // playback, and the reports window is shown again in the transition callback. Any
                // other winner opens the BattleReport page initialised with the result.
                if(result.winner == "none") {
                    Transitions.FadeTo(Controllers.battle.GetBattlePlay(result), () => {
                        Fullscreen.Show<BattleReportsPageController>();
                    });
                } else {
                    Fullscreen.Show<BattleReport>(p => { p.Init(result); });
                }
            });
        }

        protected override void RenderView() {
            state.Render(_entry);
            loot.Init(_entry.loot, _entry.rankPoints);
        }
    }

    public class ReportsEntry : AReportsEntry<GetBattles.Entry> {}
    public class GroupWarEntry : AReportsEntry<GetGroupWarBattles.Entry> {}

    public class RevengeEntry : ABattleReportsEntry<GetPossibleRevenges.Entry> {
        public Text timeText;

        private TimerController.Timer _timer;

        /// <summary>
        /// This drops the countdown when the row is disabled, so no timer keeps writing into a
        /// hidden row.
        /// </summary>
        private void OnDisable() {
            if(_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        protected override void RenderView() {
            // A row that is given a new entry may still hold the previous entry's timer. That
            // timer would keep overwriting timeText, so it is removed first.
            if(_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            // Registers a tick every 1 second against dtRevengeEnd. The tick callback receives the
            // remaining seconds as a double.
            _timer = TimerController.RegisterTimer(_entry.dtRevengeEnd, OnSecondTick, 1);
            // Fills the text right away from the server clock instead of waiting for the timer.
            // For example, an end 90 seconds after App.ServerNow passes 90.
            OnSecondTick((_entry.dtRevengeEnd - App.ServerNow).TotalSeconds);
            loot.Init(_entry.loot, _entry.rankPoints);
        }

        public void OnRevengeButtonClick() {
            Sound.BUTTON.Play();
            new GetRevengeOpponent(_entry.battleID).Run(result => {
                Window.Show<RevengeDetailsPage>(p => { p.UpdateData(result.revenge); });
            });
        }

        private void OnSecondTick(double remaining) {
            timeText.text = Utilities.FormatTime(remaining);
        }
    }
}
