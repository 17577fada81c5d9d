/*
 * Drives one booster toggle button. Init and Refresh read the charge count from the user model and
 * the active state from the town model, and RefreshDisplay shows exactly one of the active, count
 * or buyable states. A click with charges toggles the booster locally, shows a timed hint and
 * raises the static Changed event; without charges it asks the owning BoosterController to open
 * the booster page. A press held longer than CLICK_TIMEOUT opens that page from Update instead of
 * counting as a click.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using RSG;
using scene.ui;
using UnityEngine;

namespace prefabs {
    public class BoosterButtonController : MonoBehaviour {
        public delegate void OnBoosterChange();

        /// <summary>
        /// Seconds a press must be held before Update treats it as a long press.
        /// </summary>
        private const double CLICK_TIMEOUT = 0.5;

        public GameObject buyableState;
        public GameObject countState;
        public GameObject activeState;
        public Text countText;

        public CanvasGroup hint;
        public Text hintText;

        private BoosterController _controller;
        private BoosterItem _booster;

        private bool _active;
        private int _charges;

        /// <summary>
        /// Time.time of the last press; _pointerDown stays true until the long press fires or the
        /// pointer is released.
        /// </summary>
        private float _clickTimer;
        private bool _pointerDown;

        /// <summary>
        /// Hint-fading timer from the last toggle-on, cancelled at the next click so an older fade
        /// does not keep running beside a new one.
        /// </summary>
        private IPromise _pendingPromise;

        public static event OnBoosterChange Changed;

        /// <summary>
        /// True when the local toggle no longer matches whether the town model lists this booster
        /// type among its defense boosters.
        /// </summary>
        public bool dirty { get { return _active != Models.town.defenseBoosters.Contains(_booster.type); } }
        public bool active { get { return _active; } }

        public void Init(BoosterController controller, BoosterItem booster) {
            _controller = controller;
            _booster = booster;
            // TryGetValue leaves _charges at 0 when the user has no entry for this type.
            Models.user.boosterItems.TryGetValue(booster.type, out _charges);
            _active = Models.town.defenseBoosters.Contains(booster.type);

            // An active booster with no charges is logged as a mismatch and treated as inactive.
            if (_charges == 0 && _active) {
                Debug.LogError("town and user models are out of sync - " + "charges = " + _charges + ", active = " + _active);
                _active = false;
            }

            RefreshDisplay();
        }

        public void Refresh() {
            // Charges dropping to 0 switch the toggle off; the town model's active state is not
            // reread here.
            Models.user.boosterItems.TryGetValue(_booster.type, out _charges);
            if (_charges == 0) {
                _active = false;
            }

            RefreshDisplay();
        }

        private void RefreshDisplay() {
            countText.text = _charges.ToString();

            hint.SetActive(false);
            hint.alpha = 1;

            if (_active) {
                // is toggled and spent
                buyableState.SetActive(false);
                countState.SetActive(false);
                activeState.SetActive(true);
            }
            else if (_charges > 0) {
                // is off and available to use
                activeState.SetActive(false);
                buyableState.SetActive(false);
                countState.SetActive(true);
            }
            else {
                // out of charges
                activeState.SetActive(false);
                countState.SetActive(false);
                buyableState.SetActive(true);
            }
        }

        public void OnClick() {
            if (_pendingPromise != null) {
                App.promiseTimer.Cancel(_pendingPromise);
                _pendingPromise = null;
            }

            // With at least one charge the click only flips the local toggle; no charge is spent
            // here.
            if (_charges >= 1) {
                _active = !_active;
                RefreshDisplay();

                if (_active) {
                    // The hint's bonus value is taken from the first entry in the booster's
                    // effects.
                    hintText.text = Models.i18n.Get("booster_" + _booster.type + "_short", "bonus", _booster.effects.First().Value);
                    hint.SetActive(true);

                    // Hint timing: fully visible until 1.5 s, then alpha = 2.5 - elapsed fades it
                    // linearly (2.0 s gives 0.5). At 2.5 s it is hidden, alpha is reset and
                    // returning true ends the wait.
                    _pendingPromise = App.promiseTimer.WaitUntil(delegate(RSG.TimeData timeData) {
                        if (timeData.elapsedTime >= 2.5f) {
                            hint.SetActive(false);
                            hint.alpha = 1f;
                            return true;
                        }
                        else if (timeData.elapsedTime >= 1.5f) {
                            hint.alpha = 2.5f - timeData.elapsedTime;
                        }
                        return false;
                    });
                }
                else {
                    hint.SetActive(false);
                    hint.alpha = 1;
                }

                FireChange();
            }
            else {
                // No charges: the click opens the booster page instead of toggling.
                _controller.OnBoosterButtonOpenPage(_booster);
            }
        }

        public void OnPointerDown() {
            _clickTimer = Time.time;
            _pointerDown = true;
        }

        private void Update() {
            // Holding past 0.5 s opens the page and clears _pointerDown, so the later OnPointerUp
            // returns early and no click follows.
            if (_pointerDown && Time.time - _clickTimer > CLICK_TIMEOUT) {
                _controller.OnBoosterButtonOpenPage(_booster);
                _pointerDown = false;
            }
        }

        public void OnPointerUp() {
            // Ignores a release after a long press has already fired, or a release without a
            // matching press.
            if (!_pointerDown) {
                return;
            }

            OnClick();
            _pointerDown = false;
        }

        private void FireChange() {
            if (Changed != null) {
                Changed();
            }
        }
    }
}
