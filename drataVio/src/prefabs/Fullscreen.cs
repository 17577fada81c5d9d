/*
 * Keeps one full-screen layer in which at most one FullscreenWindow is current, with a stack of
 * history entries that lets Back return to earlier windows. The static API reaches the single
 * instance stored by Awake. It looks up the window by its exact type in a dictionary built from
 * the pages array and hands it to ShowFullscreen. ShowFullscreen records a replayable entry,
 * closes the previous window, runs the optional init callback and activates the new one. For most
 * windows a nested Switcher blanks the main camera and disables the HUD and content canvases, and
 * deactivating this object turns them back on through OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using drataVio.core;
using prefabs.chat;
using prefabs.dailyReward;
using prefabs.menu;
using prefabs.group;
using UnityEngine;

namespace prefabs
{
    public class Fullscreen : MonoBehaviour
    {
        /// <summary>
        /// Turns the main camera view and the two canvases off and back on; the _off flag makes
        /// repeated calls to either method do nothing. SwitchOn only restores what the matching
        /// SwitchOff saved. It reaches the canvases through the static _instance, so it relies on
        /// Awake having run.
        /// </summary>
        private sealed class Switcher
        {
            private bool _off = false;

            // the current state
            private Camera _camera;
            /// <summary>
            /// Viewport saved by SwitchOff so that SwitchOn can put back the exact rect the camera
            /// had, not a default one.
            /// </summary>
            private Rect _originalRect;
            private static readonly Rect ZeroRect = new Rect(0, 0, 0, 0);

            public void SwitchOff()
            {
                if (_off) return;

                _camera = Camera.main;
                _originalRect = _camera.rect;
                // A zero-sized viewport keeps the main camera from drawing anything while a window
                // covers the screen.
                _camera.rect = ZeroRect;
                _instance.headUpDisplay.enabled = false;
                _instance.content.enabled = false;
                _off = true;
            }


            public void SwitchOn()
            {
                // Without an earlier SwitchOff, _camera and _originalRect were never set, so this
                // guard keeps them from being used.
                if (!_off) return;

                _camera.rect = _originalRect;
                _instance.headUpDisplay.enabled = true;
                _instance.content.enabled = true;
                _off = false;
            }

            public bool IsOn()
            {
                return _off == false;
            }
        }

        private Switcher _switcher;
        public Canvas headUpDisplay;
        public Canvas content;

        public FullscreenWindow[] pages;

        private Dictionary<Type, FullscreenWindow> _pages;

        private FullscreenWindow _current;

        /// <summary>
        /// Record of one shown window. fw and hasInit are read only by ToString for DumpHistory,
        /// while action replays the show with the same init callback.
        /// </summary>
        private sealed class HistoryEntry
        {
            readonly FullscreenWindow fw;
            readonly bool hasInit;
            readonly Action action;

            public HistoryEntry(FullscreenWindow fw, bool hasInit, Action action)
            {
                this.fw = fw;
                this.hasInit = hasInit;
                this.action = action;
            }

            public override string ToString()
            {
                return fw.GetType().Name + ", " + (hasInit ? "init" : "no init");
            }

            public void Restore()
            {
                action();
            }
        }

        /// <summary>
        /// The top entry belongs to the window currently shown, unless that window came from
        /// ShowIgnoringHistory; Back pops the top entry and restores the one below it.
        /// </summary>
        private readonly Stack<HistoryEntry> _history = new Stack<HistoryEntry>();

        public static bool IsBackAllowed()
        {
            // Two entries are needed: the current one, which Back pops, and an older one to
            // restore.
            return GetInstance()._history.Count >= 2;
        }

        public static bool IsHistoryEmpty()
        {
            return GetInstance()._history.Count == 0;
        }

        public static bool IsNoFeedback()
        {
            FullscreenWindow fw = GetInstance()._current;
            // True only when a window is current and its GameObject carries the noFeedback tag.
            return fw != null && fw.CompareTag("noFeedback");
        }

        /// <summary>
        /// Tells if you are allowed to escape away from the current fullscreen.
        /// This is false for e.g. initial tutorial.
        /// </summary>
        public static bool IsEscapable()
        {
            // With no current window none of the four type tests match, so the result is true.
            FullscreenWindow fw = GetInstance()._current;
            return !(fw is NameOrLogin) && !(fw is AccountDeleted) &&
                   !(fw is LoginOrRegister) && !(fw is DailyRewardPage);
        }

        private static Fullscreen _instance;

        private static Fullscreen GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Hide fullscreen (clearing activation history).
        /// </summary>
        public static void Hide()
        {
            Hide(false);
        }

        /// <summary>
        /// Hide fullscreen (keeping activation history).
        /// </summary>
        public static void HideKeepingHistory()
        {
            Hide(true);
        }

        private static void Hide(bool keepHistory)
        {
            GetInstance().HideFullscreen(keepHistory);
        }

        /// <summary>
        /// Hide fullscreen (clearing activation history), but only if the given fullscreen is current.
        /// </summary>
        public static void Hide(FullscreenWindow fw)
        {
            GetInstance().HideSpecificFullscreen(fw);
        }

        /// <summary>
        /// Example: Show A and then Show B give [A, B]; Back pops B and restores A, and a second
        /// Back pops A, finds the stack empty and hides. A window shown while ignoring history has
        /// no entry, so Back from it pops the entry beneath and restores the one below that.
        /// </summary>
        public static void Back()
        {
            Fullscreen fullscreen = GetInstance();
            if (fullscreen._history.Count == 0)
            {
                Debug.LogWarning("back() used on empty history, current = " + (fullscreen._current != null ? fullscreen._current.GetType().Name : "null"));
                fullscreen.HideFullscreen(false);
                return;
            }

            // pop the currently shown window
            fullscreen._history.Pop();

            // maybe history is now empty, close instead and keep switcher on
            if (fullscreen._history.Count == 0)
            {
                Debug.Log("back() used to hide");
                fullscreen.HideFullscreen(false);
            }
            else
            {
                // Restore replays ShowFullscreen with ignoreHistory true, so the restored entry
                // stays on top without being pushed again. If it throws, the exception is logged
                // and Back runs again, popping that entry and trying the next older one until one
                // succeeds or the history empties and the fullscreen hides.
                try
                {
                    // restore the previous entry
                    fullscreen._history.Peek().Restore();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Back();
                }
            }
        }

        [Conditional("DEBUG")]
        public static void DumpHistory()
        {
            // Stack.ToArray lists entries from top to bottom, so index 0 is the most recent one.
            HistoryEntry[] history = GetInstance()._history.ToArray();
            for (int i = 0; i < history.Length; i++)
            {
                Debug.Log(i + ") " + history[i]);
            }
        }

        /// <summary>
        /// Show a fullscreen window, and any previous shown will be hidden.
        /// </summary>
        /// <typeparam name="T">Window to show.</typeparam>
        public static void Show<T>() where T : FullscreenWindow
        {
            Show<T>(null);
        }

        /// <summary>
        /// Show a fullscreen window, and any previous shown will be hidden.
        /// </summary>
        /// <typeparam name="T">Window to show.</typeparam>
        /// <param name="init">Initialization callback, e.g., to initialize with data.</param>
        public static void Show<T>(Action<T> init = null) where T : FullscreenWindow
        {
            Show(init, false);
        }

        /// <summary>
        /// Show a fullscreen window, and any previous shown will be hidden. The window will not be added to history (and
        /// presumably never shown again).
        /// </summary>
        /// <typeparam name="T">Window to show.</typeparam>
        /// <param name="init">Initialization callback, e.g., to initialize with data.</param>
        public static void ShowIgnoringHistory<T>(Action<T> init = null) where T : FullscreenWindow
        {
            Show(init, true);
        }

        private static void Show<T>(Action<T> init, bool ignoreHistory) where T : FullscreenWindow
        {
            Fullscreen fullscreen = GetInstance();
            // GetFullscreen throws InvalidOperationException when no page of exactly type T was
            // registered.
            fullscreen.ShowFullscreen(fullscreen.GetFullscreen<T>(), init, ignoreHistory);
        }

        public static bool IsVisible()
        {
            // Reflects this object's own active flag, which CloseCurrent clears and ShowFullscreen
            // sets.
            return GetInstance().gameObject.activeSelf;
        }

        public static bool IsShowing<T1>()
        {
            FullscreenWindow current = GetInstance()._current;
            // Unity's bool conversion also treats a destroyed window as absent.
            return current && current is T1;
        }

        #region MonoBehaviour Methods

        private void Awake()
        {
            // Every static member reads this field, so a call made before Awake finds no instance.
            _instance = this;
            _switcher = new Switcher();

            _pages = new Dictionary<Type, FullscreenWindow>(pages.Length);
            foreach (FullscreenWindow page in pages)
            {
                // Keyed by each page's runtime type: two pages of the same type make Add throw,
                // and a lookup by a base type finds nothing.
                _pages.Add(page.GetType(), page);
            }

            // Starts hidden with no current window, which is the state Validate expects when
            // nothing is shown.
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            // CloseCurrent deactivates this object, so every close, including the one inside
            // ShowFullscreen, restores the camera and canvases here; ShowFullscreen then switches
            // them off again where needed.
            _switcher.SwitchOn();
        }

        #endregion

        #region Validation

        [Conditional("DEBUG")]
        void Validate()
        {
            // Debug-only consistency check: a current window requires both this object and that
            // window to be active, and no current window requires this object and every page to be
            // inactive.
            if (_current)
            {
                if (!gameObject.activeSelf)
                {
                    throw new InvalidOperationException("current = " + _current.GetType().Name + ", but fullscreen not active");
                }

                if (!_current.gameObject.activeSelf)
                {
                    throw new InvalidOperationException("current = " + _current.GetType().Name + ", but fullscreenWindow not active");
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    throw new InvalidOperationException("no current, but fullscreen active");
                }

                string[] activeWindowNames = pages.Where(p => p.gameObject.activeSelf).Select(p => p.GetType().Name).ToArray();
                if (activeWindowNames.Length > 0)
                {
                    throw new InvalidOperationException("no current, but fullscreenWindow(s) " + String.Join(", ", activeWindowNames) + " active");
                }
            }
        }
        #endregion

        #region Helper Methods

        private void HideSpecificFullscreen(FullscreenWindow fw)
        {
            // Reference comparison, so a window that is no longer current cannot hide the one that
            // replaced it.
            if (_current != fw) return;

            HideFullscreen(false);
        }

        private void HideFullscreen(bool keepHistory)
        {
            // With nothing shown, the history and switcher should already be reset, so leftovers
            // are only logged and no Feedback call is made.
            if (!_current)
            {
                if (_history.Count > 0)
                {
                    Debug.LogError("no current, but a history (" + _history.Count + ")");
                }

                if (!_switcher.IsOn())
                {
                    Debug.LogError("no current, but switcher is off");
                }

                return;
            }

            // Read before CloseCurrent, which sets _current to null.
            bool feedback = _current.IsFeedback();

            CloseCurrent();

            if (!keepHistory)
            {
                // After clearing, the next Show starts a fresh history, so Back from that window
                // hides the fullscreen.
                _history.Clear();
            }

            _switcher.SwitchOn();

            // The closed window's IsFeedback chooses between Feedback.Next, which SectorLiberation
            // triggers, and Feedback.Show.
            if (feedback)
            {
                Feedback.Next();
            }
            else
            {
                Feedback.Show();
            }
        }

        private void CloseCurrent()
        {
            if (!_current) return;
            // Deactivating this object first runs OnDisable and the switcher restore, before the
            // window itself is hidden.
            gameObject.SetActive(false);
            _current.SetActive(false);
            _current = null;
        }

        private void ShowFullscreen<T>(T t, Action<T> init, bool ignoreHistory) where T : FullscreenWindow
        {
            // The entry is pushed before the old window closes. Its action captures t and init so
            // Back can rebuild the same state, and it passes ignoreHistory true so a replay never
            // pushes a duplicate.
            if (!ignoreHistory)
            {
                // store in history
                _history.Push(new HistoryEntry(t, init != null, () => ShowFullscreen(t, init, true)));
            }

            // close last (if any)
            CloseCurrent();

            // set new current
            gameObject.SetActive(true);
            // init runs after _current is set and before t.SetActive(true), so the window already
            // holds its data when it is activated.
            _current = t;
            if (init != null)
            {
                init(t);
            }

            t.SetActive(true);

            // handle HUD switcher for normal fullscreens
            if (!(_current is ChatPageController || _current is MenuPage ||
                  _current is PaymentOffers))
            {
                // Chat, menu and payment offer windows leave the HUD and camera as they are; every
                // other window blanks them.
                _switcher.SwitchOff();
            }
        }

        private T GetFullscreen<T>() where T : FullscreenWindow
        {
            FullscreenWindow fw;
            if (!_pages.TryGetValue(typeof(T), out fw))
            {
                throw new InvalidOperationException("fullscreen not found (type = " + typeof(T) + ")");
            }

            // A page not yet placed in a scene is instantiated under this object, and the
            // dictionary then keeps the instance so later calls reuse it.
            if (!fw.IsInstantiated())
            {
                fw = gameObject.AddInstance(fw);
                _pages[typeof(T)] = fw;
            }

            return fw as T;
        }

        #endregion
    }
}
