/*
 * Settings window with two panes: the server-saved toggles and the account page. Awake maps each
 * setting to its toggle. While enabled, the page listens to all of those settings and redraws
 * every toggle when any of them changes. Opening always starts on the settings pane. Account
 * deletion asks first, then runs DeleteUser.
 */
using System.Collections.Generic;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Settings = drataVio.models.types.Settings;

namespace prefabs.settings
{
    public class SettingsPageController : FullscreenWindow
    {
        public Text title;
        public GameObject settingsPane;
        public AccountPage accountPage;
        public Button deleteAccountButton;

        [Header("Settings saved on the server")]
        public Toggle buildingLevel;
        public Toggle pushMessages;
        public Toggle friendlist;
        public Toggle info;
        public Toggle chatGlobal;
        public Toggle questTracking;

        /// <summary>
        /// Filled in Awake; OnEnable and OnDisable iterate its keys.
        /// </summary>
        private Dictionary<Settings, Toggle> _toggles;

        private void Awake()
        {
            _toggles = new Dictionary<Settings, Toggle>
            {
                {Settings.BUILDING_LEVEL, buildingLevel},
                {Settings.PUSH_MESSAGES, pushMessages},
                {Settings.FRIENDLIST, friendlist},
                {Settings.INFO_OVERLAY, info},
                {Settings.CHAT_GLOBAL, chatGlobal},
                {Settings.QUEST_TRACKING, questTracking}
            };
            foreach (var pair in _toggles)
            {
                var setting = pair.Key;
                pair.Value.onValueChanged.AddListener(isOn =>
                {
                    // Writes only a real change; the redraw in OnSettingChanged sets isOn and
                    // would otherwise write the value back.
                    if (isOn != setting.IsEnabled()) setting.SetValue(isOn);
                });
            }
        }

        private void OnEnable()
        {
            foreach (var setting in _toggles.Keys)
            {
                setting.Changed += OnSettingChanged;
            }
            // The argument is ignored; this call brings every toggle up to date on opening.
            OnSettingChanged(true);
            OnShowSettingsClick();
        }

        private void OnDisable()
        {
            foreach (var setting in _toggles.Keys)
            {
                setting.Changed -= OnSettingChanged;
            }
        }

        private void OnSettingChanged(bool isEnabled)
        {
            foreach (var pair in _toggles)
            {
                // Every toggle is redrawn from its own setting, whichever setting raised the
                // event.
                pair.Value.isOn = pair.Key.IsEnabled();
            }
        }

        public void OnToggleClick(string setting)
        {
            Sound.BUTTON.Play();
            Settings.instance[setting].ToggleValue();
        }

        public void OnShowSettingsClick()
        {
            // Plays no click sound, unlike the other click handlers, since OnEnable also calls it.
            accountPage.SetState(false);
            settingsPane.SetActive(true);
            title.text = Models.i18n.Get("settings");
        }

        public void OnShowAccountClick()
        {
            Sound.BUTTON.Play();
            settingsPane.SetActive(false);
            accountPage.SetState(true);
            title.text = accountPage.GetTitle();
        }

        public void OnAddEmailClick()
        {
            Fullscreen.Show<AddCredentials>();
        }

        public void OnLoginClick()
        {
            Fullscreen.Show<LoginOrRegister>();
        }

        public void OnDeleteAccountClick()
        {
            Sound.BUTTON.Play();
            // DeleteUser runs only on yes, with the delete button wrapped in an ActionButton; on
            // success the deleted screen opens through ShowIgnoringHistory.
            Dialog.YesNo(Models.i18n.Get("account.delete.title"), Models.i18n.Get("account.delete.text"), () =>
                new DeleteUser(new ActionButton(deleteAccountButton))
                    .Run(a => Fullscreen.ShowIgnoringHistory<AccountDeleted>()));
        }
    }
}
