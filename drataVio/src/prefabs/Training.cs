/*
 * Lets the player spread training points over unit skills in a cloned copy of the town's training,
 * then sends the copy with SetTraining. Town.Changed rebuilds the copy, which discards any unsaved
 * edits. Each edit re-runs Refresh, which derives the free points and button states by comparing
 * the copy with Models.town.training. Saved values act as lower bounds, so only unsaved points can
 * be removed. Resets go through DoReset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.tutorial;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class Training : FullscreenWindow
    {
        public Text unitName;
        public Text pointsFree;
        public Text powerValue;
        public Text healthValue;
        public Text medEvacValue;
        public Button saveButton;
        public Button resetUnitButton;
        public Button resetAllButton;

        /// <summary>
        /// The selected unit. It is null when the town has no training entries, which disables
        /// per-unit editing.
        /// </summary>
        private string _unitType;
        /// <summary>
        /// Working copy of the town training. Edits happen here until they are saved.
        /// </summary>
        private Dictionary<string, Town.UnitTraining> _training;

        private void OnEnable()
        {
            Town.Changed += OnTownChanged;
            // Called once right away so the window is filled before any change event arrives.
            OnTownChanged();
            Feedback.AddTutorialStep(Tutorial.NoGymStep()).MaybeShowTutorial();
        }

        private void OnDisable()
        {
            // Unsubscribing stops updates while the window is hidden and keeps the static event
            // from holding on to this window.
            Town.Changed -= OnTownChanged;
        }

        private void OnTownChanged()
        {
            // Each entry is cloned so that edits do not change the model values used as lower
            // bounds and for change detection.
            _training = Models.town.training.ToDictionary(p => p.Key, p => p.Value.Clone());
            if (_unitType == null || !_training.ContainsKey(_unitType))
            {
                // Keeps the current selection if it still exists. Otherwise it picks the first
                // key, or null when there are no entries.
                _unitType = _training.Keys.FirstOrDefault();
            }
            Refresh();
        }

        private int GetPointsFree()
        {
            // For example, 20 total points with units at 5 and 8 leaves 7 free.
            return Models.town.trainingPointsTotal - _training.Values.Sum(v => v.total);
        }

        private void Refresh()
        {
            pointsFree.text = Models.i18n.Get("training.points.free", "num", GetPointsFree().ToString("N0"));
            // Save is enabled only while some unit's copy differs from its saved model entry.
            saveButton.interactable = _training.Any(p => !p.Value.Equals(Models.town.training[p.Key]));
            resetAllButton.interactable = Models.town.HasTrainingPointsSpent();
            // Uses the saved totals, so unsaved additions alone do not enable the unit reset.
            resetUnitButton.interactable = _unitType != null && Models.town.training[_unitType].total > 0;
            if (_unitType == null) return;

            var t = _training[_unitType];
            var game = Models.con.game;
            unitName.text = Models.con.units[_unitType].GetTitle();
            powerValue.text = t.power + " | " + game.maxSkillPower;
            healthValue.text = t.health + " | " + game.maxSkillHealth;
            medEvacValue.text = t.medEvac + " | " + game.maxSkillMedEvac;
        }

        public void OnUnitClick(string unitType)
        {
            // The sound plays even when an unknown unit is ignored below.
            Sound.BUTTON.Play();
            if (!_training.ContainsKey(unitType)) return;
            _unitType = unitType;
            Refresh();
        }

        public void OnAddClick(string skill)
        {
            // Adding needs a free point. Removing needs none, because clamping stops it at the
            // saved value.
            if (GetPointsFree() > 0) ChangeSkill(skill, 1);
        }

        public void OnRemoveClick(string skill)
        {
            ChangeSkill(skill, -1);
        }

        private void ChangeSkill(string skill, int delta)
        {
            if (_unitType == null) return;
            Sound.BUTTON.Play();

            var t = _training[_unitType];
            var game = Models.con.game;
            switch (skill)
            {
                case "power":
                    // The value is clamped between the saved value and the maximum. With a saved
                    // value of 3 and a copy of 3, a delta of -1 keeps it at 3, and at the maximum,
                    // +1 changes nothing.
                    t.power = Mathf.Clamp(t.power + delta, Models.town.training[_unitType].power, game.maxSkillPower);
                    break;
                case "health":
                    t.health = Mathf.Clamp(t.health + delta, Models.town.training[_unitType].health, game.maxSkillHealth);
                    break;
                case "medEvac":
                    t.medEvac = Mathf.Clamp(t.medEvac + delta, Models.town.training[_unitType].medEvac, game.maxSkillMedEvac);
                    break;
                default:
                    // An unknown skill name throws after the button sound has already played.
                    throw new ArgumentOutOfRangeException(nameof(skill), skill);
            }
            Refresh();
        }

        public void OnSaveClick()
        {
            Sound.BUTTON.Play();
            // Passes the working dictionary itself, not a copy.
            new SetTraining(new ActionButton(saveButton), _training).Run();
        }

        public void OnResetUnitClick()
        {
            if (_unitType != null) DoReset(_unitType, resetUnitButton);
        }

        public void OnResetAllClick()
        {
            DoReset("all", resetAllButton);
        }

        // a reset costs the money of some production hours; missing money is paid in coins
        private static void DoReset(string resetType, Button button)
        {
            Sound.BUTTON.Play();

            bool all = resetType == "all";
            // The price is 10 hours of money for all units and 4 for one unit, so 125.5 per hour
            // gives 1255 or 502.
            int money = (int) Math.Floor(BuyAndStart.GetMoneyPerHour() * (all ? 10 : 4));
            if (money <= 0)
            {
                new ResetTraining(new ActionButton(button), resetType).Run();
            }
            else if (Models.town.wares.money >= money)
            {
                new BuyTrainingReset(new ActionButton(button), resetType).Run();
            }
            else
            {
                int coins = all ? Models.con.game.resetAllTrainingCoins : Models.con.game.resetUnitTrainingCoins;
                // The coin price comes from the game config, with separate values for one unit and
                // for all units.
                Dialog.ConfirmBuy(coins, new BuyAndStartTrainingReset(new ActionButton(button), resetType, coins));
            }
        }
    }
}
