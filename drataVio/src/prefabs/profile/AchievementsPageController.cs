/*
 * Shows the user's achievements page. On enable it marks unread achievements as read, hides the
 * playAcv object and loads every achievement of class "user" into the scroller. It then subscribes
 * to User.Changed so that the three summary bars are recomputed on each change until the page is
 * disabled. The summary bars are filled only by that event, not by Init. The back button returns
 * to the profile page, and the other button opens PlayPlatform's achievement view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.core.PlayPlatformHelper;
using drataVio.models;
using Slider = UnityEngine.UI.Slider;

namespace prefabs.profile
{
    public class AchievementsPageController
        : FullscreenWindow
    {
        public AchievementScroller acvScroller;
        public Slider progressAcv;
        public Text progressAcvText;
        public Slider progressStages;
        public Text progressStagesText;
        public Slider progressScore;
        public Text progressScoreText;
        public GameObject playAcv;

        #region unity events
        void OnEnable()
        {
            Init();
            User.Changed += RefreshProgressSummary;
        }

        void OnDisable()
        {
            User.Changed -= RefreshProgressSummary;
        }
        #endregion unity events

        #region .inspector events
        public void OnBackButtonClick()
        {
            scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show<MyProfilePageController>();
        }

        public void OnGooglePlayButtonClick()
        {
            PlayPlatform.ShowAchievements();
        }
        #endregion .inspector events

        private void Init()
        {
            if (Models.user.numUnreadAchievements > 0)
            {
                new MarkAchievementsRead().Run();
            }

            playAcv.SetActive(false);

            // Achievements the user has finished come first, with the newest completion first
            // (ticks descending). Next come those with a user record but no completion time (key
            // 0), then those with no record (key -1). Ties are ordered by acvID.
            acvScroller.SetData(
                AchievementScroller.ToRows(
                    Models.con.achievements
                        .Values.Where(v => v.clazz == "user")
                        .OrderByDescending(v => Models.user.achievements.TryGetValue(v.acvID, out var ua) ? (ua.dtDone == null ? 0 : ua.dtDone.Value.Ticks) : -1)
                        .ThenBy(v => v.acvID)
                        .ToArray()
                    )
            );
        }

        private void RefreshProgressSummary()
        {
            // Keeps three tallies of value / total: finished achievements, stages reached and
            // score earned, each measured against the maximum. Take two achievements with maxStage
            // 3, where the user is at stage 3 on one and stage 1 on the other. The achievements
            // tally reads 1 / 2 and the stages tally reads 4 / 6.
            AcvProgress achievements = default, stages = default, score = default;
            foreach (var con in Models.con.achievements.Values.Where(v => v.clazz == "user"))
            {
                ++achievements.total;
                stages.total += con.maxStage;
                score.total += con.GetScore(con.maxStage);

                if (Models.user.achievements.TryGetValue(con.acvID, out var acv))
                {
                    achievements.value += acv.stage == con.maxStage ? 1 : 0;
                    stages.value += acv.stage;
                    score.value += con.GetScore(acv.stage);
                }
            }

            achievements.SetProgress(progressAcv);
            progressAcvText.text = Models.i18n.Get("acvAchievements") + ": " + achievements.GetProgressString();
            stages.SetProgress(progressStages);
            progressStagesText.text = Models.i18n.Get("acvStages") + ": " + stages.GetProgressString();
            score.SetProgress(progressScore);
            progressScoreText.text = Models.i18n.Get("acvScore") + ": " + score.GetProgressString();
        }

        /// <summary>
        /// Mutable struct whose default is 0 / 0. The counters above are changed in place on the
        /// local variables.
        /// </summary>
        private struct AcvProgress
        {
            public int value, total;

            public void SetProgress(Slider slider)
            {
                slider.maxValue = total;
                slider.value = value;
            }

            public string GetProgressString()
            {
                return value.ToString("N0") + " / " + total.ToString("N0");
            }
        }
    }
}
