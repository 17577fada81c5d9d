/*
 * Shows the time left in the user's group war and updates it through a TimerController timer while
 * the component is enabled. Disabling or refreshing deregisters the old timer first, so each
 * component has at most one timer registered.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class GroupWarCountdown : MonoBehaviour
    {
        public Text countdown;

        private TimerController.Timer _timer;

        private void OnDisable()
        {
            ClearTimer();
        }

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            ClearTimer();
            // Refresh can be called on an inactive object, and returning here keeps no timer
            // running while it is hidden.
            if (!isActiveAndEnabled) return;

            if (!Models.user.hasGroup || Models.group.groupWar == null)
            {
                countdown.text = string.Empty;
                return;
            }

            var dtEnd = Models.group.groupWar.dtEnd;
            // Shows the value at once instead of waiting for the first tick. The value is negative
            // if dtEnd has passed.
            OnTick((dtEnd - App.ServerNow).TotalSeconds);
            _timer = TimerController.RegisterTimer(dtEnd, OnTick, 1);
        }

        private void OnTick(double remaining)
        {
            countdown.text = Utilities.FormatTime(remaining);
        }

        private void ClearTimer()
        {
            if (_timer == null) return;
            TimerController.DeregisterTimer(_timer);
            // Setting the field to null prevents a second DeregisterTimer call for the same timer.
            _timer = null;
        }
    }
}
