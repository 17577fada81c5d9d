/*
 * Renders one row of the group war list: opponent logo and name, time range, duration, score and a
 * colored result badge. SetData rebinds the row and first drops any running timer. An active war
 * gets an up timer from its start that rewrites the duration on every tick until the row is
 * disabled or rebound, while a finished war shows a fixed duration. Clicking the row loads the
 * war's details and opens the overview page.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
    public class GroupWarListEntry : InfiniteScroller<GetGroupWars.GroupWarEntry>.Entry
    {
        public Logo opponentLogo;
        public Text opponentName;
        public Text time;
        public Text duration;
        public Text score;
        public Button result;
        public Text resultText;

        private static readonly Color activeColor = new Color32(0x00, 0xAA, 0x3D, 0xFF);
        private static readonly Color victoryColor = new Color32(0x01, 0xAD, 0xEF, 0xFF);
        private static readonly Color defeatColor = new Color32(0xC3, 0x5F, 0x5F, 0xFF);
        private static readonly Color trivialColor = new Color32(0x87, 0x87, 0x87, 0xFF);

        private GetGroupWars.GroupWarEntry _data;
        private TimerController.UpTimer _timer;

        /// <summary>
        /// Deregisters the timer so ticks stop reaching this row.
        /// </summary>
        private void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        void OnTick(double elapsedSeconds)
        {
            duration.text = Utilities.FormatTime(elapsedSeconds);
        }


        /// <summary>
        /// Stops the live duration when the row is deactivated, so no timer stays registered for
        /// it.
        /// </summary>
        private void OnDisable()
        {
            ClearTimer();
        }

        public override void SetData(GetGroupWars.GroupWarEntry data)
        {
            // Rows are rebound to other entries, so a timer left over from the previous entry must
            // go before new data is shown.
            ClearTimer();

            _data = data;

            opponentLogo.SetData(_data.opponent, true);
            opponentName.text = _data.opponent.name;

            DateTime localStart = _data.dtStart.ToLocalTime();
            if (_data.IsActive())
            {
                // Writes the elapsed time at once, so the duration is not blank before the first
                // timer tick.
                OnTick((App.ServerNow - _data.dtStart).TotalSeconds);
                _timer = TimerController.RegisterUpTimer(_data.dtStart, OnTick);
                // The end of an active war is not known yet, so it shows as ???.
                time.text = localStart.GetNaturalTime() + " - " + "???";
            }
            else
            {
                // Non-active entries are read as having an end time, and dtEnd.Value throws if it
                // is null.
                TimeSpan battleDuration = (_data.dtEnd.Value - _data.dtStart);
                duration.text = Utilities.FormatTime(battleDuration);
                DateTime localEnd = _data.dtEnd.Value.ToLocalTime();
                // When start and end fall on the same local day, the end shows only as a short
                // time, for example 14:30 under many cultures.
                if (localStart.Date == localEnd.Date)
                {
                    time.text = localStart.GetNaturalTime() + " - " + localEnd.ToString("t");
                }
                else
                {
                    time.text = localStart.GetNaturalTime() + " - " + localEnd.GetNaturalTime();
                }   
            }

            score.text = _data.points.ToString("N0") + " : " + _data.opponentPoints.ToString("N0");
            SetResult();

        }

        private void SetResult()
        {
            // Checks run in order: active first, then trivial, then victory, with defeat as the
            // remaining case; the badge and the score share the chosen color.
            if (_data.IsActive())
            {
                resultText.text = Models.i18n.Get("active");
                result.image.color = activeColor;
                score.color = activeColor;
            }
            else if (_data.IsTrivial())
            {
                resultText.text = Models.i18n.Get("trivial");
                result.image.color = trivialColor;
                score.color = trivialColor;
            }
            else if (_data.IsVictory())
            {
                resultText.text = Models.i18n.Get("victory");
                result.image.color = victoryColor;
                score.color = victoryColor;
            }
            else
            {
                resultText.text = Models.i18n.Get("defeat");
                result.image.color = defeatColor;
                score.color = defeatColor;
            }
        }

        public void OnClick()
        {
            // Details load from the server first; the overview page is shown only when the request
            // succeeds, with init passing the war info and false.
            new GetGroupWarInfo(_data.warID).Run(
                (GetGroupWarInfo.Result result) =>
                {
                    Fullscreen.Show(
                        (GroupWarOverviewPageController p) => p.Init(result.warInfo, false));
                });
        }
    }
}
