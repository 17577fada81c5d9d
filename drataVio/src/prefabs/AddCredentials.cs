/*
 * Lets the user enter an email address and send it with the AddCredentials action. Each edit
 * re-checks the text to drive the error frame and the send button. While the window is enabled it
 * listens to User.Changed to prefill a stored email and switch the button label between create and
 * edit. The _requestRunning flag, shared by the click handler and the validation, keeps the button
 * disabled while a request is pending.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class AddCredentials : FullscreenWindow {
		public InputField emailInput;
		public Image emailErrorFrame;
		public Button sendButton;
		public Text buttonText;

		/// <summary>
		/// True from the click until either callback runs; during that time OnEmailInputChanged
		/// never enables the button.
		/// </summary>
		private bool _requestRunning;


		private void Awake() {
			// Sets the frame and button state before the user types anything.
			OnEmailInputChanged();
		}

		private void OnEnable() {
			User.Changed += OnUserChanged;
		}

		private void OnDisable() {
			User.Changed -= OnUserChanged;
		}

		private void OnUserChanged() {
			if (string.IsNullOrEmpty(Models.user.email)) {
				buttonText.text = Models.i18n.Get("create");
			} else {
				emailInput.text = Models.user.email;
				buttonText.text = Models.i18n.Get("edit");
			}
		}


		public void OnEmailInputChanged() {
			bool shouldValidate = Utilities.ShouldValidateEmail(emailInput.text);
			bool valid = shouldValidate && Utilities.IsValidEmail(emailInput.text);

			// The frame shows only when the text qualifies for checking and fails. Text that
			// ShouldValidateEmail rejects hides the frame and still disables the button.
			emailErrorFrame.SetActive(shouldValidate && !valid);
			sendButton.interactable = valid && !_requestRunning;
		}

		public void OnAddCredentialsClick() {
			Sound.BUTTON.Play();

			if (!Utilities.IsValidEmail(emailInput.text)) {
				return;
			}

			_requestRunning = true;

			// On success a dialog is shown and the window hides. Both callbacks clear the flag so
			// a later edit can enable the button again.
			new drataVio.core.actions.AddCredentials(new ActionButton(sendButton), emailInput.text).Run(a => {
				Dialog.Ok(Models.i18n.Get("addCredentialsSuccessfulTitle"), Models.i18n.Get("addCredentialsSuccessfulText"));

				Hide();
				_requestRunning = false;
			}, a => {
				_requestRunning = false;
			});
		}
	}
}
