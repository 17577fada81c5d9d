/*
 * Composes a message to up to 20 user recipients. A search box fetches suggestions through
 * GetSuggestions and shows them as RecipientItem entries in choiceContainer. Picking one adds it
 * to _recipients, which is redrawn in recipientsList in delete mode. The send button validates and
 * sends the trimmed text through SendMessage. _recipients is the state shared by search,
 * selection, validation and sending, and each change to it is followed by UpdateRecipients and
 * UpdateSendButton so the list and the button stay in step.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace prefabs.messaging {
    public class MessageForm : MonoBehaviour {
        /// <summary>
        /// Checked both when adding, where SelectRecipient refuses a 21st pick, and again before
        /// sending.
        /// </summary>
        private const int RecipientLimit = 20;

        public ThreadListPage threadList;
        public InputField searchInput;
        public Button searchButton;
        public Button closeResultsButton;
        public GameObject recipientsList;
        public InputField message;
        public GameObject choiceContainer;
        public GameObject noResulstHint;
        public RecipientItem participantPrefab;
        public Button submitButton;
        public GameObject submitButtonDisabled;
        /// <summary>
        /// Chosen recipients in pick order; the same list is also passed to GetSuggestions along
        /// with the search text.
        /// </summary>
        private readonly List<IUserProfile> _recipients = new List<IUserProfile>();

        /// <summary>
        /// Each showing clears the search text and rebuilds the recipient list, button state and
        /// result panel from the current fields, so recipients and message text from an earlier
        /// showing stay.
        /// </summary>
        private void OnEnable() {
            searchInput.text = string.Empty;
            UpdateRecipients();
            UpdateSendButton();
            HideSearchResults();
        }

        private void Update() {
            // Runs every frame but acts only on a left mouse press or a single-tap touch.
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).tapCount == 1)) {
                // Presses that are not over a UI element leave the result panel as it is.
                if (EventSystem.current.IsPointerOverGameObject()) {
                    // The panel closes when the press leaves nothing selected or selects an object
                    // whose name is in elementsThatCloseTheResultList; any other selected object
                    // keeps it open.
                    if (!EventSystem.current.currentSelectedGameObject || elementsThatCloseTheResultList.Contains(EventSystem.current.currentSelectedGameObject.name)) {
                        HideSearchResults();
                    }
                }
            }
        }

        /// <summary>
        /// Matched by exact GameObject name, so renaming one of these objects in the scene stops it
        /// from closing the result list.
        /// </summary>
        private readonly HashSet<string> elementsThatCloseTheResultList = new HashSet<string> {
            string.Empty,
            "messageInput",
            "searchButton",
            "closeResultsButton",
            "send"
        };

        /// <summary>
        /// Hides only the suggestion entries; the no-results hint and the search/close button swap
        /// stay as they are.
        /// </summary>
        public void OnBackgroundClick() {
            choiceContainer.SetActive(false);
        }

        public void OnSendMessageClick() {
            scene.audio.Sound.BUTTON.Play();
            TrySendMessage();
        }

        /// <summary>
        /// Recipients are checked before the message, so when both are missing only the
        /// no-recipient error is shown.
        /// </summary>
        private void TrySendMessage() {
            if (CheckRecipients() && CheckMessage()) {
                SendMessage();
            }
        }

        private bool CheckRecipients() {
            if (_recipients.Count == 0) {
                Dialog.Error(Models.i18n.Get("message.compose.noRecipient"));
                return false;
            }

            if (_recipients.Count > RecipientLimit) {
                Dialog.Error(Models.i18n.Get("message.compose.tooManyRecipients"));
                return false;
            }

            return true;
        }

        private bool CheckMessage() {
            // The text is trimmed here, so whitespace-only text is refused with an error even
            // though UpdateSendButton, which does not trim, enables the button for it.
            if (string.IsNullOrEmpty(message.text.Trim())) {
                Dialog.Error(Models.i18n.Get("message.compose.noMessage"));
                return false;
            }

            return true;
        }

        private void SendMessage() {
            // The trimmed text is what gets sent.
            var msg = message.text.Trim();
            new SendMessage(
                new ActionButton(submitButton),
                _recipients,
                msg).Run(result => {
                // Runs only on success: it clears the recipients and the message text, then
                // reloads threadList.
                _recipients.Clear();
                UpdateRecipients();
                message.text = string.Empty;
                threadList.Refresh();
            });
        }

        /// <summary>
        /// Adds one entry per suggestion to choiceContainer; entries keep the SELECT mode set by
        /// RecipientItem.Init, so clicking one calls SelectRecipient.
        /// </summary>
        private void CreateRecipientsChoice(IUserProfile[] suggestions) {
            using (var recipients = Pool.Adder(participantPrefab)) {
                foreach (var suggestion in suggestions) {
                    recipients.AddTo(choiceContainer).Init(suggestion, this);
                }
            }
        }

        public void OnStartSearchClick() {
            scene.audio.Sound.BUTTON.Play();
            StartGetSuggestions();
        }

        private void StartGetSuggestions() {
            // An empty or whitespace-only query skips the request and shows the no-results state
            // directly.
            var search = searchInput.text.Trim();

            if (string.IsNullOrEmpty(search)) {
                ShowSearchResults(false);
                return;
            }

            new GetSuggestions(
                new ActionButton(searchButton),
                search,
                _recipients).Run(result => {
                // With zero suggestions the container is not rebuilt, but ShowSearchResults(false)
                // hides it, so older entries are not shown.
                if (result.suggestions.Length > 0) {
                    CreateRecipientsChoice(result.suggestions);
                }

                ShowSearchResults(result.suggestions.Length > 0);
            });
        }

        /// <summary>
        /// With 19 chosen the count passes the check and the 20th is added; with 20 chosen it shows
        /// an error and returns false. On success it redraws the list, closes the results and
        /// clears the search box.
        /// </summary>
        public bool SelectRecipient(IUserProfile recipient) {
            if (_recipients.Count >= RecipientLimit) {
                Dialog.Error(Models.i18n.Get("message.compose.tooManyRecipients"));
                return false;
            }

            _recipients.Add(recipient);
            UpdateRecipients();
            UpdateSendButton();
            HideSearchResults();
            searchInput.text = string.Empty;
            return true;
        }

        private void UpdateRecipients() {
            // Rebuilds recipientsList from _recipients inside a using block on the pool adder;
            // Init sets SELECT, so each entry is then switched to DELETE and its button calls
            // UnselectRecipient.
            using (var recipients = Pool.Adder(participantPrefab)) {
                foreach (var recipient in _recipients) {
                    var entry = recipients.AddTo(recipientsList);
                    entry.Init(recipient, this);
                    entry.SetMode(RecipientItem.Mode.DELETE);
                }
            }
        }

        public void UnselectRecipient(IUserProfile recipient) {
            _recipients.Remove(recipient);
            UpdateRecipients();
            UpdateSendButton();
        }

        public void OnMessageValueChanged() {
            UpdateSendButton();
        }

        private void UpdateSendButton() {
            // Enabled only with at least one recipient and non-empty untrimmed text; the
            // disabled-looking object is shown in the opposite case.
            var hasContent = _recipients.Count > 0 && !string.IsNullOrEmpty(message.text);
            submitButton.interactable = hasContent;
            submitButtonDisabled.SetActive(!hasContent);
        }

        /// <summary>
        /// Called with false for an empty query as well; in both cases the search button gives way
        /// to the close-results button until HideSearchResults swaps them back.
        /// </summary>
        public void ShowSearchResults(bool hasResults) {
            choiceContainer.SetActive(hasResults);
            noResulstHint.SetActive(!hasResults);
            searchButton.SetActive(false);
            closeResultsButton.SetActive(true);
        }

        private void HideSearchResults() {
            choiceContainer.SetActive(false);
            noResulstHint.SetActive(false);
            searchButton.SetActive(true);
            closeResultsButton.SetActive(false);
        }

        public void OnHideResultsClick() {
            scene.audio.Sound.BUTTON.Play();
            HideSearchResults();
        }
    }
}
