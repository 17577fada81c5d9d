/*
 * Shows the countdown to an upcoming group happening, plus the coin rewards for first, second and
 * third place. OnEnable takes the current group happening from the models and fills the
 * description at once. It then registers a timer that rewrites the description on each tick and
 * closes the page at the end time. OnDisable deregisters that timer and forgets the happening, so
 * the next opening reads a fresh one from the models.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.All;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using TimerController = drataVio.core.TimerController;

namespace prefabs
{
    public class GroupHappeningWarmupPage : Page
    {
        public Text description;
        
        public Text firstAmount;
        
        public Text secondAmount;
        
        public Text thirdAmount;

        private TimerController.Timer _timer;

        private Happening _happening;

        public override string GetTitle()
        {
            // The type is read straight from the models, not from the cached field.
            return Models.i18n.Get("groupHappening.titlePrefix") + 
                   Models.i18n.Get($"groupHappening.{Models.all.groupHappening.type}.title") + 
                   Models.i18n.Get("happening.titleSuffix");
        }

        private void OnEnable()
        {
            if (_happening == null)
            {
                _happening = Models.all.groupHappening;
            }
            // The text is filled once immediately from the current server time, after which the
            // timer supplies the remaining seconds.
            SetDescription((_happening.dtEnd - App.ServerNow).TotalSeconds);
            _timer = TimerController.RegisterTimer(_happening.dtEnd,  SetDescription, onDone: Close);
            SetRewards();
        }

        private void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            _happening = null;
        }

        private void SetDescription(double remaining)
        {
            var description = Models.i18n.Get($"groupHappening.{_happening.type}.description") + "\n";
            var countdown = Utilities.FormatTime(remaining).Color("#00AA3D");
            var start = Models.i18n.Get("groupHappening.start", "start", countdown).Bold();
            
            this.description.text = description + start;
        }

        private void SetRewards()
        {
            firstAmount.text = Models.con.game.groupHappeningCoinsFirst.ToString("N0");
            secondAmount.text = Models.con.game.groupHappeningCoinsSecond.ToString("N0");
            thirdAmount.text = Models.con.game.groupHappeningCoinsThird.ToString("N0");
        }

    }
    
}
