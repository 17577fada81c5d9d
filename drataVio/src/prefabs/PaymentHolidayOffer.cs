/*
 * Renders the holiday payment offer. It shows the offer's maximum bonus percent and a two-line
 * text: the time remaining, then the bonus. A countdown timer keeps the remaining time live.
 * Refresh replaces any earlier timer, and OnDisable releases it.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Payment;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class PaymentHolidayOffer : MonoBehaviour
    {
        private const string HIGHLIGHT_COLOR = "#01AEDFFF";
        
        public Text percent;
        public Text text;

        private TimerController.Timer _timer;

        void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void Refresh()
        {
            // Expects the current advanced offer to be a HolidayOffer.
            var temp = Models.payment.advOffer as HolidayOffer;

            percent.text = temp.maxBonus + "%";

            // Drops the previous countdown, so repeated Refresh calls keep only one timer.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            
            var remainingText = Models.i18n.Get("payment.special.text.remaining",
                "remaining", Utilities.FormatTime(temp.dtEnd.Subtract(App.ServerNow)).Color(HIGHLIGHT_COLOR));
            var bonusText = Models.i18n.Get("payment.special.text.bonus",
                "bonus", Models.i18n.Get("payment.special.bonus",
                    "percent", temp.maxBonus + "%").Color(HIGHLIGHT_COLOR));
            text.text = remainingText + "\n" + bonusText;
            
            // Each tick rebuilds only the remaining-time line and reuses the bonus line composed
            // above.
            _timer = TimerController.RegisterTimer(temp.dtEnd, (remainingSeconds) =>
            {
                remainingText = Models.i18n.Get("payment.special.text.remaining",
                    "remaining", Utilities.FormatTime(remainingSeconds).Color(HIGHLIGHT_COLOR));
            
                text.text = remainingText + "\n" + bonusText;
                
            });
        }
    }
}
