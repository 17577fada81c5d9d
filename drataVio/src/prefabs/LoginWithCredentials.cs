/*
 * Login screen that asks the server to send a device pin for a username or email of at least
 * MIN_LENGTH characters, and opens the pin entry screen once that call succeeds. It also offers
 * Facebook login, where the returned account status decides between an information dialog, a
 * confirmed migration to a new device, or closing the window. An overlay covers the window while
 * Facebook calls are pending and is removed on both success and failure.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class LoginWithCredentials : FullscreenWindow
    {
        private const int MIN_LENGTH = 5;
        
        public InputField usernameOrEmailInput;
        public GameObject orContainer;
        public GameObject socialLogin;
        public GameObject overlay;
        public Button sendDevicePinButton;

        private void Awake()
        {
            // The separator and the social login block are hidden once on creation, and nothing in
            // this class shows them again.
            orContainer.SetActive(false);
            socialLogin.SetActive(false);
        }

        private void OnEnable()
        {
            // Removes any overlay left from an earlier visit, so the window never opens blocked.
            overlay.SetActive(false);
        }

        public void OnUsernameOrEmailValueChanged() 
        {
            // Input shorter than MIN_LENGTH tints the field red.
            if (usernameOrEmailInput.text.Length < MIN_LENGTH) {
                usernameOrEmailInput.GetComponent<Image>().color = Color.red;
            }
        }

        /// <summary>
        /// confirm login pin button is pressed
        /// </summary>
        public void OnSendDevicePinClick()
        {
            scene.audio.Sound.BUTTON.Play();
            // Shorter input is ignored without feedback, apart from the click sound.
            if (usernameOrEmailInput.text.Length >= MIN_LENGTH) {
                new SendDevicePin(new ActionButton(sendDevicePinButton), usernameOrEmailInput.text).Run(result2 => { 
                    Fullscreen.Show<EnterPin>(); 
                });
            }
        }

        public void OnEnterPinClick()
        {
            scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show<EnterPin>(); 
        }

        public void OnFacebookLoginClick()
        {
            scene.audio.Sound.BUTTON.Play();
            overlay.SetActive(true);

            FacebookHelper.GetAccessToken().Then(AddCredentialsFacebook, f => {
                overlay.SetActive(false);
            }).Done();
        }

        private void AddCredentialsFacebook(string accessToken)
        {
            new AddCredentialsFacebook(accessToken).Run(result => {
                overlay.SetActive(false);

                // "otherAccount" only shows a message and keeps this window open; "migration" asks
                // first and hides only after AddDeviceWithFacebook succeeds; "connected" closes at
                // once; any other status only removes the overlay.
                if (result.accountStatus == "otherAccount")
                {
                    Dialog.Ok(Models.i18n.Get("facebookOtherAccountTitle"), Models.i18n.Get("facebookOtherAccountText"));
                }
                else if (result.accountStatus == "migration")
                {
                    Dialog.YesNo(Models.i18n.Get("facebookMigrationTitle"), Models.i18n.Get("facebookMigrationText"), () => {
                        new AddDeviceWithFacebook(accessToken).Run(a=>Hide());
                    });
                } else if (result.accountStatus == "connected") {
                    Hide();
                }
            }, result => {
                overlay.SetActive(false);
            });
        }
    }
}
