/*
 * Renders one message thread in the infinite-scrolling thread list and handles its row actions.
 * SetData fills the row from a Thread: writer logo, title and participant text from
 * MessagingTitleTool, read colour, message preview, date and the ignore controls. Ignore and
 * unignore send IgnoreThread and, on success, change the cached thread's status locally and redraw
 * only the ignore controls. Opening the thread fetches it with GetThread and then shows
 * ThreadViewPage.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.messaging;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.messaging {
    public class ThreadListItem : InfiniteScroller<Thread>.Entry {
        public Button showThread;

        [Header("Meta Data")]
        public Logo writerLogo;
        public Text writerName;
        public Text participantCount;
        public Text messageStub;
        public Text messageDate;

        [Header("Participants")]
        public GameObject participantContainer;
        public Text participantList;

        [Header("Ignore")]
        public Button ignoreThread;
        public Button unignoreThread;
        public CanvasGroup ignoredIndicator;
        /// <summary>
        /// The thread last passed to SetData; click handlers read its threadID, and the ignore
        /// handlers change its status in place.
        /// </summary>
        private Thread _thread;

        private static readonly Color unreadColor = new Color32(90, 177, 122, 255);
        private static readonly Color readColor = new Color32(171, 171, 171, 255);

        public override void SetData(Thread data) {
            _thread = data;

            // An empty participant array falls back to the current user's logo, matching the
            // italic own-name title from MessagingTitleTool.
            writerLogo.SetData(_thread.participants.Length > 0 ? _thread.participants[0] : Models.user, true);

            SetStatus(_thread.status);
            SetParticipants(_thread.participants);

            messageStub.text = _thread.message;
            messageDate.text = GetMessageDateTime(_thread.dt);
            SetIgnoreStates(_thread);
        }

        public void OnShowThreadClick() {
            scene.audio.Sound.BUTTON.Play();
            ShowThread();
        }

        public void OnShowParticipantsClick() {
            scene.audio.Sound.BUTTON.Play();
            participantContainer.SetActive(true);
        }

        public void OnHideParticipantClick() {
            scene.audio.Sound.BUTTON.Play();
            participantContainer.SetActive(false);
        }

        public void OnIgnoreClick() {
            scene.audio.Sound.BUTTON.Play();
            new IgnoreThread(
                new ActionButton(ignoreThread),
                _thread.threadID,
                true).Run(result => {
                // The status is set locally rather than reloaded, so the row updates at once;
                // unignoring sets it to "read", not to any earlier value.
                _thread.status = "ignored";
                SetIgnoreStates(_thread);
            });
        }

        public void OnUnignoreClick() {
            scene.audio.Sound.BUTTON.Play();
            new IgnoreThread(
                new ActionButton(unignoreThread),
                _thread.threadID,
                false).Run(result => {
                _thread.status = "read";
                SetIgnoreStates(_thread);
            });
        }

        /// <summary>
        /// Once the request succeeds, both the row's cached thread and the freshly fetched thread
        /// are handed to ThreadViewPage.
        /// </summary>
        public void ShowThread() {
            new GetThread(
                new ActionButton(showThread),
                _thread.threadID).Run(
                result => Fullscreen.Show<ThreadViewPage>(p => p.Init(_thread, result.thread)));
        }

        public void MarkUnread() {
            writerName.color = unreadColor;
        }

        public void MarkRead() {
            writerName.color = readColor;
        }

        /// <summary>
        /// Uses local time, showing the short time for messages from today and the short date
        /// otherwise, both in the current culture's format.
        /// </summary>
        private static string GetMessageDateTime(DateTime dt) {
            var localDt = dt.ToLocalTime();
            if (localDt.Date == DateTime.Today) {
                return localDt.ToString("t"); // 5:59 AM
            }

            return localDt.ToString("d"); // 9/22/2015
        }

        private void SetStatus(string status) {
            // Only the exact string "unread" uses the unread colour; "read", "ignored" and any
            // other value use the read colour.
            if (status == "unread") {
                MarkUnread();
            }
            else {
                MarkRead();
            }
        }

        private void SetParticipants(IProfile[] participants) {
            // The participant list panel starts closed on every SetData call.
            participantContainer.SetActive(false);

            writerName.text = MessagingTitleTool.BuildThreadListItemTitle(participants);
            // The count and list are filled only for two or more participants, so 3 participants
            // give " and 2 others" and "A, B, C"; otherwise the count text is blanked.
            if (participants.Length > 1) {
                participantCount.text = MessagingTitleTool.BuildParticipantCount(participants);
                participantList.text = MessagingTitleTool.BuildParticipantList(participants);
            }
            else {
                participantCount.text = string.Empty;
            }
        }

        private void SetIgnoreStates(Thread thread) {
            // Rows with an admin participant hide both ignore buttons and stay fully opaque,
            // whatever their status.
            if (thread.participants.Any(p => p is IAdminProfile)) {
                ignoreThread.SetActive(false);
                unignoreThread.SetActive(false);
                ignoredIndicator.alpha = 1f;
            }
            else {
                var ignored = thread.status == "ignored";
                ignoreThread.SetActive(!ignored);
                unignoreThread.SetActive(ignored);
                // Ignored threads are dimmed to 35% opacity.
                ignoredIndicator.alpha = ignored ? 0.35f : 1f;
            }
        }
    }
}
