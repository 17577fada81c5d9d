/*
 * First-run screen where a player without a name picks a username, or switches to logging in with
 * an existing account. Each edit checks the trimmed length and then asks the server whether the
 * name is taken, remembering a name the server flags as a unique prefix so that longer names
 * starting with it skip the round trip. Submitting may first route through the terms panel; after
 * the name is saved, tutorial analytics fire and the intro starts, and its completion callback
 * reports the tutorial as finished.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;

using UnityEngine.UI;

namespace prefabs
{
    public class NameOrLogin : FullscreenWindow
    {
        public InputField input;
        public Text usernameTakenError;
        public GameObject hintContainer;
        public Button usernameSubmit;
        public GameObject orContainer;
        public Button loginWithFacebookButton;

        public GameObject acceptTerms;

        string _uniquePrefix = null;
        
        private void Awake()
        {
        }

        private void OnEnable()
        {
            // Players already linked to Facebook are not offered the Facebook option or its
            // separator.
            if (Models.user.hasFacebook)
            {
                HideFacebookAndOrContainer();
            }
            
            if (string.IsNullOrEmpty(Models.user.name)) {
                // Suggests a default name made of the localized text for key "soldier", a space
                // and the user ID.
                input.text = Models.i18n.Get("soldier") + " " + Models.user.userID;
            }
            else {
                Debug.LogWarning("NameOrLogin shown for user " + Models.user.userID + " w/ name + " + Models.user.name);
                // A user who already has a name should not reach this screen, so it logs a warning
                // and closes right away.
                Hide();
            }
        }

        private void HideFacebookAndOrContainer()
        {
            orContainer.SetActive(false);
            loginWithFacebookButton.SetActive(false);
        }

        public void OnUsernameValueChanged() 
        {
            usernameTakenError.SetActive(false);
            hintContainer.SetActive(false);
            var username = input.text.Trim();
            // A trimmed length outside the User bounds disables submit without any server call.
            if (!username.CheckLength(drataVio.models.User.MIN_USERNAME_LENGTH, drataVio.models.User.MAX_USERNAME_LENGTH))
            {
                usernameSubmit.interactable = false;
                return;
            }

            // prefix of formerly checked unique name - no server roundtrip necessary
            if (_uniquePrefix != null && username.StartsWith(_uniquePrefix))
            {
                usernameSubmit.interactable = true;
                return;
            }

            new CheckNameExists(new ActionButton(usernameSubmit), username).Run(result => {
                if (result.nameExists)
                {
                    usernameTakenError.SetActive(true);
                    hintContainer.SetActive(true);
                }
                // The cached prefix is replaced by this name when the server flags it and cleared
                // otherwise; a failed check clears it too.
                _uniquePrefix = result.uniquePrefix ? username : null;
                usernameSubmit.interactable = !result.nameExists;
            },
            result => _uniquePrefix = null
            );
        }

        public void OnSubmitUsernameClick()
        {
            // OnEndEdit also routes here, so this guard makes pressing enter on an invalid or
            // taken name do nothing.
            if (!usernameSubmit.interactable)
            {
                return;
            }
            scene.audio.Sound.BUTTON.Play();
            
            // When terms must be accepted, the terms panel takes over and OnAcceptTermsClick
            // completes the submission.
            if (Models.user.mustAcceptTerms) {
                acceptTerms.SetActive(true);
                return;
            }

            SubmitUsername();
        }
        
        public void OnAcceptTermsClick()
        {
            scene.audio.Sound.BUTTON.Play();
            SubmitUsername();
        }

        public void OnViewTermsClick()
        {
            scene.audio.Sound.BUTTON.Play();
            App.OpenExternalSite(App.Culture.TwoLetterISOLanguageName == "de" ? "terms_de" : "terms_en");
        }

        public void OnViewPrivacyClick()
        {
            scene.audio.Sound.BUTTON.Play();
            App.OpenExternalSite(App.Culture.TwoLetterISOLanguageName == "de" ? "privacy_de" : "privacy_en");
        }

        private void SubmitUsername()
        {
            string username = input.text.Trim();
            // The length is checked again because OnAcceptTermsClick reaches this method without
            // the interactable check.
            if (username.CheckLength(drataVio.models.User.MIN_USERNAME_LENGTH, drataVio.models.User.MAX_USERNAME_LENGTH)) {
                new ModifyUser(new ActionButton(usernameSubmit), "name", username).Run(result => 
                {
                    FirebaseHelper.FireTutorialBegin();
                    FacebookHelper.FireTutorialBegin();
                    // The callback runs when the intro ends, while Hide below runs right after the
                    // intro is started.
                    scene.Controllers.intro.StartIntro(() => {
                        FirebaseHelper.FireTutorialComplete();
                        FacebookHelper.FireTutorialComplete();
                        Feedback.Show();
                        new ReportTutorialFinished().Run();
                    });
                    Hide(); 
                },
                result => _uniquePrefix = null 
                );
            }
        }

        public void OnEndEdit()
        {
            // Ending the edit by cancelling does not submit.
            if (!input.wasCanceled)
            {
                OnSubmitUsernameClick();
            }
        }

        public void OnLoginWithAccountClick()
        {
            scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show<LoginWithCredentials>();
        }
    }
}
