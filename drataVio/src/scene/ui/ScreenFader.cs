/*
 * Fades a full-screen image between clear and black with a coroutine, then deactivates itself and
 * resolves a promise. Being active marks a fade in progress, so a fade requested meanwhile is
 * rejected rather than overlapping.
 */
using System;
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui {
    public class ScreenFader : MonoBehaviour {
        public Image background;

        public const float FADE_SPEED = 1.8f;

        /// <summary>
        /// Progress grows by FADE_SPEED per second, so a fade lasts about 1/1.8 ≈ 0.56 s.
        /// </summary>
        private IEnumerator DoFade(Color fromColor, Color toColor, IPendingPromise promise) {
            float progress = 0;

            while (true) {
                background.color = Color.Lerp(fromColor, toColor, progress);

                // Checked after setting the colour; Lerp clamps progress at 1, so the last frame
                // shows the exact target colour.
                if (progress >= 1) {
                    break;
                }
                yield return null;

                progress += FADE_SPEED*Time.deltaTime;
            }

            // Deactivating before Resolve means callbacks run with the fader idle and can start
            // the next fade.
            gameObject.SetActive(false);
            promise.Resolve();
        }

        /// <summary>
        /// blend from black to normal screen
        /// </summary>
        public IPromise FadeIn() {
            if (gameObject.activeSelf) {
                return Promise.Rejected(new InvalidOperationException("screen fader is still active"));
            }

            Promise promise = new Promise();
            gameObject.SetActive(true);
            StartCoroutine(DoFade(Color.black, Color.clear, promise));
            return promise;
        }

        /// <summary>
        /// blend from normal screen to black
        /// </summary>
        public IPromise FadeOut() {
            if (gameObject.activeSelf) {
                return Promise.Rejected(new InvalidOperationException("screen fader is still active"));
            }

            Promise promise = new Promise();
            this.gameObject.SetActive(true);
            StartCoroutine(DoFade(Color.clear, Color.black, promise));
            return promise;
        }
    }
}
