/*
 * Collects an email address to log in or register, and moves on once the account has credentials.
 * Each edit checks the format and, unless a cached prefix covers the text, asks the server whether
 * the email exists, which sets the button label, the hint and the path taken on start. An existing
 * email gets a device PIN sent and then EnterPin, while a new one gets AddCredentials. Facebook
 * login adds Facebook credentials, with dialogs for the otherAccount and migration statuses.
 */
using UnityEngine.UI;
using UnityEngine;
using drataVio.models;
using drataVio.core.actions;
using drataVio.core;

namespace prefabs
{
	public class LoginOrRegister : FullscreenWindow
	{
		public InputField emailInput;
		public Button loginOrRegisterButton;
		public Text loginOrRegisterText;
		public GameObject alreadyRegisteredHint;
		public GameObject facebookPopupHint;
		public GameObject topBar;
		public Text title;

		private string _uniquePrefix;
		private bool _emailExists;

		private void Awake()
		{
			loginOrRegisterText.text = title.text = Models.i18n.Get("registerOrLogin");
			// The button stays disabled until a check succeeds, and OnStartGameClick does nothing
			// while it is disabled.
			loginOrRegisterButton.interactable = false;
		}

		private void OnEnable()
		{
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		private void OnDisable()
		{
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		private void OnUserChanged()
		{
			// Nothing happens until the user has email or Facebook credentials; the verification
			// step comes before the missing-name step.
			if (Models.user.hasEmail || Models.user.hasFacebook)
			{
				// the LoginOrRegister may switch to other fullscreens depending on user state
				if (Models.user.needsVerification)
				{
					Fullscreen.Show<VerifyEmail>();
				}
				else
				{
					if (string.IsNullOrEmpty(Models.user.name))
					{
						// ask for name if not present
						Fullscreen.Show<NameOrLogin>();
					}
					else
					{
						// just hide
						Hide();
					}
				}
			}
		}

		public void OnEmailValueChanged()
		{
			alreadyRegisteredHint.SetActive(false);
			// Any edit hides the already-registered hint, which reappears only when a new check
			// finds the email.
			string email = emailInput.text.Trim();

			// check email format
			if (!Utilities.IsValidEmail(email))
			{
				loginOrRegisterButton.interactable = false;
				return;
			}

			// check if the email was already checked
			if (_uniquePrefix != null && email.StartsWith(_uniquePrefix))
			{
				loginOrRegisterButton.interactable = true;
				return;
			}

			CheckEmailExists checkEmailExists = new CheckEmailExists(new ActionButton(loginOrRegisterButton), email);
			// On failure the cached prefix is dropped, so the next edit queries the server again.
			checkEmailExists.Run((CheckEmailExists.Result result) =>
			{
				if (result.emailExists)
				{
					alreadyRegisteredHint.SetActive(true);
				}
				
				loginOrRegisterText.text = result.emailExists ? Models.i18n.Get("login") : Models.i18n.Get("register");
				_uniquePrefix = result.uniquePrefix ? email : null;
				_emailExists = result.emailExists;
			}, a => _uniquePrefix = null);
		}

		public void OnStartGameClick()
		{
			if (!loginOrRegisterButton.interactable) return;
			
			scene.audio.Sound.BUTTON.Play();

			string email = emailInput.text.Trim();

			// Set by the last successful existence check.
			if (_emailExists)
			{
				// email already registered and not in unique prefix sequence: do forgotten pin
				new SendDevicePin(new ActionButton(loginOrRegisterButton), email).Run(
					(DefaultResult a) =>
					{
						// Pin was sent
						Fullscreen.Show<EnterPin>();
					});
			}
			else
			{
				// email is new: add credentials
				new drataVio.core.actions.AddCredentials(new ActionButton(loginOrRegisterButton), email)
					.Run();
			}
		}

		public void OnFacebookLoginClick()
		{
			// messages in case of: other account, migration
			scene.audio.Sound.BUTTON.Play();
			// The hint is shown before the token request starts.
			facebookPopupHint.SetActive(true);
			FacebookHelper.GetAccessToken().Then(
				accessToken =>
				{
					new AddCredentialsFacebook(accessToken).Run(
						(AddCredentialsFacebook.Result result) =>
						{
							if (result.accountStatus == "otherAccount")
							{
								Dialog.Ok(Models.i18n.Get("facebookOtherAccountTitle"),
									Models.i18n.Get("facebookOtherAccountText"));
							}
							else if (result.accountStatus == "migration")
							{
								Dialog.YesNo(
									Models.i18n.Get("facebookMigrationTitle"),
									Models.i18n.Get("facebookMigrationText"),
									() => new AddDeviceWithFacebook(accessToken).Run());
							}
						});
				}).Done();
		}
	}
}
