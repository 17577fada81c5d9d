/*
 * Shows a unit class's current and maximum unit count and the countdown to its next training
 * batch, and offers to finish that batch with coins. SetData stores the class and replaces any
 * earlier timer with a one-second timer up to the batch's end. It also ticks once right away. Each
 * tick rewrites the labels only if they change, and the button is clickable only while units are
 * in training. OnDisable deregisters the timer.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{

    public class RecruitCountdown : MonoBehaviour
    {
        [SerializeField]
        private Text amount;
        [SerializeField]
        private Text countdown;
        [SerializeField]
        private Button button;

        private TimerController.Timer _timer;
        private UnitClass _unit;

        void OnDisable()
        {
            this.ClearTimer();
        }

        public void Awake()
        {
            this.button.onClick.AddListener(OnFinishUnitsClick);
        }

        /// <summary>
        /// Has to be called while a batch is in training, because it reads unit.GetNext() and its
        /// end time at once.
        /// </summary>
        public void SetData(UnitClass unit)
        {
            this._unit = unit;
            // units being trained
            var next = unit.GetNext();
            this.ClearTimer();
            double remaining = (next.dtEnd - App.ServerNow).TotalSeconds;
            this.OnSecondTick(remaining);
            this._timer = TimerController.RegisterTimer(next.dtEnd, this.OnSecondTick, 1);
        }

        private void OnSecondTick(double remaining)
        {
            string amountText = this._unit.GetUnitCount().ToString("N0") + " | " + this._unit.GetMaxUnitCount().ToString("N0");
            // For example, "+5 (<formatted time>)" means five units are in training and arrive
            // when the countdown ends.
            string countdownText = "+" + this._unit.GetNextUnitCount() + " (" + Utilities.FormatTime(remaining) + ")";
            if (amountText != this.amount.text) this.amount.text = amountText;
            if (countdownText != this.countdown.text) this.countdown.text = countdownText;

            this.button.interactable = this._unit.GetNextUnitCount() > 0;
        }

        /// <summary>
        /// Both checks are repeated because the training may have ended between the last tick and
        /// the click. If so, nothing happens.
        /// </summary>
        private void OnFinishUnitsClick()
        {
            if (!this.button.interactable)
                return;

            Sound.BUTTON.Play();
            var unit = this._unit;
            if (unit.GetNextUnitCount() <= 0)
                return;

            // Asks the player to confirm the coin price for finishing the batch, then runs
            // FinishNext on the next entry's ID with the button attached.
            Dialog.ConfirmBuy<DefaultResult>(unit.GetNext().GetCompletionCoins(), new FinishNext(new ActionButton(new[] { this.button }), unit.GetNext().nextID));
        }

        private void ClearTimer()
        {
            if (this._timer == null) return;
            TimerController.DeregisterTimer(this._timer);
            this._timer = null;
        }
    }
}
