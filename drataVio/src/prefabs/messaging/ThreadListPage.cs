/*
 * Fullscreen page that loads the first chunk of message threads into a ThreadListScroller and
 * toggles whether ignored threads are listed. Each refresh starts again at offset 0 with the
 * loading hint showing and ends in either the no-data hint or the filled scroller. Later chunks
 * are fetched by the scroller itself.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.messaging {
    public class ThreadListPage : FullscreenWindow {
        public ThreadListScroller scroller;
        public GameObject loadingHint;
        public GameObject noDataHint;
        public Text toggleIgnoredCaption;

        public Text titleText;
        /// <summary>
        /// Sent with each GetThreads request and passed to the scroller, so its follow-up requests
        /// use the same filter.
        /// </summary>
        private bool _showIgnored;

        private void OnEnable() {
            titleText.text = MessagingTitleTool.BuildDefaultTitle();
            Refresh();
        }

        public void OnToggleIgnoredClick() {
            scene.audio.Sound.BUTTON.Play();
            _showIgnored = !_showIgnored;
            Refresh();
        }

        public void OnCloseThreadContainerClick() {
            scene.audio.Sound.BUTTON.Play();
            Refresh();
        }

        public void Refresh() {
            LoadThreadList();
        }

        private void LoadThreadList() {
            loadingHint.SetActive(true);
            scroller.SetActive(false);
            noDataHint.SetActive(false);
            // The caption key is "toggleIgnoredActive" or "toggleIgnoredInactive", and it is set
            // before the request returns.
            toggleIgnoredCaption.text = Models.i18n.Get("toggleIgnored" + (_showIgnored ? "Active" : "Inactive"));
            new GetThreads(_showIgnored, 0).Run(result => {
                loadingHint.SetActive(false);

                // The scroller stays hidden when there are no threads; otherwise it gets the
                // threads and the server's chunk size.
                if (result.threads.Length == 0) {
                    noDataHint.SetActive(true);
                    return;
                }

                scroller.SetData(result.threads, result.chunkSize, _showIgnored);
                scroller.SetActive(true);
            });
        }
    }
}
