/*
 * Shows one group war: when it ran, both groups, scores, hall-of-fame points, the result and three
 * standout members. Init is the entry point and can be called again, and each call redraws
 * everything. While the war is active, a live duration timer runs and the page listens for group
 * changes. It refetches the war when the war no longer matches or its points change. Wars flagged
 * pointless hide both results and all standout members. OnDisable drops the timer and the
 * subscription.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
    public class GroupWarOverviewPageController : FullscreenWindow
    {
        /// <summary>
        /// Own-side and opponent colours, applied to the two name texts in Start.
        /// </summary>
        public static readonly Color myColor = new Color32(0x01, 0xAD, 0xEF, 0xff);
        public static readonly Color opponentColor = new Color32(0xC3, 0x5F, 0x5F, 0xff);
        
        public Sprite victoryImage;
        public Sprite defeatImage;

        public Text time;
        public Text duration;

        public Logo myLogo;
        public Text myName;
        public Text myScore;
        public Text myHof;
        public Image myResult;

        public Logo opponentLogo;
        public Text opponentName;
        public Text opponentScore;
        public Text opponentHof;
        public Image opponentResult;

        public GroupWarSpecialPlayer mostPoints;
        public GroupWarSpecialPlayer mostKilled;
        public GroupWarSpecialPlayer mostOps;

        private GetGroupWarInfo.GroupWarInfo _groupWar;
        /// <summary>
        /// Passed on to the details page and returned by IsFeedback.
        /// </summary>
        private bool _useFeedbackController;

        /// <summary>
        /// Guards against subscribing twice when Init runs again for a war that is still active.
        /// </summary>
        private bool _isRegisteredForRefresh;

        private void Start()
        {
            myName.color = myColor;
            opponentName.color = opponentColor;
        }

        private void RegisterForRefresh()
        {
            _isRegisteredForRefresh = true;
            ChangeEventSource<Group>.Changed += Refresh;
        }

        private void UnregisterForRefresh()
        {
            ChangeEventSource<Group>.Changed -= Refresh;
            _isRegisteredForRefresh = false;
        }

        private void OnDisable()
        {
            ClearTimer();
            if (_isRegisteredForRefresh)
            {
                UnregisterForRefresh();
            }
        }

        /// <summary>
        /// At most one timer is registered. SetTimes clears the old one before registering a new
        /// one.
        /// </summary>
        private TimerController.UpTimer _timer;

        private void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        /// <summary>
        /// SetTimes runs first and drops any timer from an earlier Init. Results are hidden while
        /// the war is active or pointless. Standout members are hidden only when it is pointless.
        /// </summary>
        public void Init(GetGroupWarInfo.GroupWarInfo groupWar, bool useFeedbackController = false)
        {
            _groupWar = groupWar;
            _useFeedbackController = useFeedbackController;

            SetTimes();
            SetGroupInfos();
            SetScores();
            if (_groupWar.IsActive() || _groupWar.IsPointless())
            {
                myResult.SetActive(false);
                opponentResult.SetActive(false);
            }
            else
            {
                SetResults();
            }

            if (_groupWar.IsPointless())
            {
                mostPoints.SetActive(false);
                mostKilled.SetActive(false);
                mostOps.SetActive(false);
            }
            else
            {
                SetMVP();
                SetMostDangerous();
                SetMostActive();
            }

            // The subscription is added only for active wars and only once. Removing it is left to
            // Refresh and OnDisable.
            if (groupWar.IsActive() && !_isRegisteredForRefresh)
            {
                RegisterForRefresh();
            }
        }

        public override bool IsFeedback()
        {
            return _useFeedbackController;
        }

        public void OnShowDetailsClick()
        {
            Sound.BUTTON.Play();
            Fullscreen.Show<GroupWarDetailsPageController>(p => p.Init(_groupWar, _useFeedbackController));
        }

        public void OnShowOwnProfileClick()
        {
            Sound.BUTTON.Play();
            GroupHelpers.DisplayProfile(_groupWar.group);
        }

        public void OnShowOpponentProfileClick()
        {
            Sound.BUTTON.Play();
            GroupHelpers.DisplayProfile(_groupWar.opponentGroup);
        }

        /// <summary>
        /// If the stored group has no war, or a different war ID, this war has ended or been
        /// replaced. The page unsubscribes, fetches this war's info by ID and runs Init again,
        /// which resubscribes only if the war is still active. If the IDs match, a refetch happens
        /// only when either point count differs, so unrelated group changes send no request. The
        /// flag prevents a second subscription.
        /// </summary>
        private void Refresh()
        {
            Group.GroupWar currentGroupWar = Models.group.groupWar;
            if (currentGroupWar == null || currentGroupWar.warID != _groupWar.warID)
            {
                UnregisterForRefresh();
                var act = new GetGroupWarInfo(_groupWar.warID);
                act.Run(result => Init(result.warInfo));
                return;
            }

            if (currentGroupWar.points != _groupWar.points || currentGroupWar.opponentPoints != _groupWar.opponentPoints)
            {
                var act = new GetGroupWarInfo(_groupWar.warID);
                act.Run(result => Init(result.warInfo));
            }
        }

        /// <summary>
        /// A war with no end shows "since" the local start time. It registers an up timer from the
        /// server-time start, and the duration text is set at once from App.ServerNow so it shows
        /// before the first tick. An ended war on one local day shows the start's natural time
        /// followed by the end's short time ("t" format). Otherwise both ends use natural time. The
        /// duration is end minus start.
        /// </summary>
        private void SetTimes()
        {
            ClearTimer();
            DateTime start = _groupWar.dtStart.ToLocalTime();
            if (!_groupWar.dtEnd.HasValue)
            {
                time.text = Models.i18n.Get("groupWar.since", "since", Utilities.GetNaturalTime(start, false));
                _timer = TimerController.RegisterUpTimer(_groupWar.dtStart, SetDuration);
                duration.text = "(" + Utilities.FormatTime((App.ServerNow - _groupWar.dtStart)) + ")";
                return;
            }

            DateTime end = _groupWar.dtEnd.Value.ToLocalTime();
            if (start.Date == end.Date)
            {
                time.text = Utilities.GetNaturalTime(start, false) + " - " + end.ToString("t");
            }
            else
            {
                time.text = Utilities.GetNaturalTime(start, false) + " - " + Utilities.GetNaturalTime(end, false);
            }
            duration.text = "(" + Utilities.FormatTime((end - start)) + ")";
        }

        /// <summary>
        /// Called by the timer with the seconds elapsed since the start.
        /// </summary>
        private void SetDuration(double elapsedSeconds)
        {
            duration.text = "(" + Utilities.FormatTime(elapsedSeconds) + ")";
        }

        private void SetScores()
        {
            // "N0" adds group separators and no decimals, so 12345 becomes "12,345" under an en-US
            // culture.
            myScore.text = _groupWar.points.ToString("N0");
            opponentScore.text = _groupWar.opponentPoints.ToString("N0");

            myHof.text = Models.i18n.Get("groupWarHofPoints", "points", _groupWar.hofPoints.ToString("N0"));
            opponentHof.text = Models.i18n.Get("groupWarHofPoints", "points", _groupWar.opponentHofPoints.ToString("N0"));
        }

        /// <summary>
        /// Any war that is not a victory shows defeat on the own side and victory on the opponent's
        /// side.
        /// </summary>
        private void SetResults()
        {
            myResult.SetActive(true);
            opponentResult.SetActive(true);
            if (_groupWar.IsVictory())
            {
				myResult.sprite = victoryImage;
                opponentResult.sprite = defeatImage;
            }
            else
            {
                myResult.sprite = defeatImage;
				opponentResult.sprite = victoryImage;
            }
        }

        private void SetGroupInfos()
        {
            myName.text = _groupWar.group.name;
			myLogo.SetData(_groupWar.group);
            opponentName.text = _groupWar.opponentGroup.name;
            opponentLogo.SetData(_groupWar.opponentGroup, true);
        }

        /// <summary>
        /// These three widgets are reactivated each time, because an earlier Init for a pointless
        /// war may have hidden them.
        /// </summary>
        private void SetMVP()
        {
            GetGroupWarInfo.GroupWarMemberStats mvp = _groupWar.GetMVP();
            mostPoints.SetActive(true);
            mostPoints.SetData(mvp.profile, mvp.points);
        }

        private void SetMostDangerous()
        {
            GetGroupWarInfo.GroupWarMemberStats dangerous = _groupWar.GetMostDangerous();
            mostKilled.SetActive(true);
            mostKilled.SetData(dangerous.profile, dangerous.killed);
        }

        private void SetMostActive()
        {
            GetGroupWarInfo.GroupWarMemberStats active = _groupWar.GetMostActive();
            mostOps.SetActive(true);
            mostOps.SetData(active.profile, active.ops);
        }
    }
}
