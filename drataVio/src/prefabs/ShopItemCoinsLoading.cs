/*
 * Shows a loading overlay for one second after a purchase request, timed on the server clock, and
 * cancels the timer when disabled.
 */
using drataVio;
using drataVio.core;
using UnityEngine;

namespace prefabs
{
    public class ShopItemCoinsLoading : MonoBehaviour
    {
        private const float TIME = 1f;

        private TimerController.Timer _timer;

        private void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        private void OnDisable()
        {
            ClearTimer();
        }

        public void Show()
        {
            // Cancels any running timer so a repeated Show restarts the full second.
            ClearTimer();
            _timer = TimerController.RegisterTimer(App.ServerNow.AddSeconds(TIME), OnTimeDone);
            gameObject.SetActive(true);
        }

        private void OnTimeDone()
        {
            gameObject.SetActive(false);
        }
    }
}
