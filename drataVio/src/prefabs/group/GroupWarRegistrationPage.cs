/*
 * Page for registering or unregistering the user's group for a group war. Refresh closes the
 * window when the user has no group or a war is running. Otherwise it shows the register button
 * only to a user with the right when the group is ready, or shows who registered and when, with an
 * unregister button for users allowed to remove it. It runs after each group change while the page
 * is enabled and after each successful register or unregister call.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs.menu;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
    public class GroupWarRegistrationPage : Page
    {
        [SerializeField] private Button registerButton;
        [SerializeField] private Button unregisterButton;
        [SerializeField] private Logo logo;
        [SerializeField] private Text regText;
        [SerializeField] private GameObject noRightsDisplay;

        public override String GetTitle()
        {
            return Models.i18n.Get("groupSectorTitle");
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled page ignores group changes.
            ChangeEventSource<Group>.Changed += OnGroupChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
        }

        void Refresh()
        {
            // The page is meaningless without a group or during a war, so it closes itself instead
            // of showing stale buttons.
            if (!Models.user.hasGroup)
            {
                Debug.Log("GroupWarRegistrationPage opened/refreshed without group");
                Window.Hide();
                return;
            }

            if (Models.group.groupWar != null)
            {
                Debug.Log("GroupWarRegistrationPage opened/refreshed during groupWar");
                Window.Hide();
                return;
            }

            Group.GroupWarRegistration gwr = Models.group.groupWarRegistration;


            // No registration yet: the register button needs both the right and a ready group, and
            // the no-rights display appears only for the missing right.
            if (gwr == null)
            {
                // user not registered: hide registerButton if not ready or no right
                unregisterButton.SetActive(false);
                registerButton.SetActive(Models.group.CanMyUserRegisterForGroupWar() && Models.group.IsGroupReadyForGroupWar());
                noRightsDisplay.SetActive(!Models.group.CanMyUserRegisterForGroupWar());
                // Hides the parent of the registration text, taking its container off screen along
                // with it.
                regText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                // user registered: hide registerButton
                string text =Models.i18n.Get("groupWar.registration.memberText",
                    "name", gwr.member.name.Bold().Color("#01ADEFFF"),
                    "time", gwr.dt.ToLocalTime().ToString("t").Bold().Color("#00AA3DFF"));
                // The name and local time of the member who registered are inserted bold and
                // colored into the localized text.
                regText.text = text;
                registerButton.SetActive(false);
                unregisterButton.SetActive(Models.group.CanMyUserUnregisterFromGroupWar());
                noRightsDisplay.SetActive(!Models.group.CanMyUserUnregisterFromGroupWar());
                regText.transform.parent.gameObject.SetActive(true);
                logo.SetData(gwr.member, true);
            }
        }

        public void OnRegisterClick()
        {

            // The same conditions are checked again on click, so a stale button still yields an
            // error dialog rather than a request.
            if (!Models.group.IsGroupReadyForGroupWar())
            {
                Dialog.Error(Models.i18n.Get("groupWar.registration.errMinMembers"));
                return;
            }
            if (!Models.group.CanMyUserRegisterForGroupWar())
            {
                Dialog.Error(Models.i18n.Get("groupWar.errNoRight"));
                return;
            }

            // The registration is redrawn after success; a failed call leaves the page as it was.
            new RegisterForGroupWar(new ActionButton(registerButton)).Run(
                (DefaultResult result) =>
                {
                    Refresh();
                });
        }

        public void OnUnregisterClick()
        {
            if (!Models.group.CanMyUserUnregisterFromGroupWar())
            {
                Dialog.Error(Models.i18n.Get("groupWar.errNoRight"));
                return;
            }

            new UnregisterFromGroupWar(new ActionButton(unregisterButton)).Run(
                (DefaultResult result) =>
                {
                    Refresh();
                });
        }

        public void OnGroupChanged()
        {
            Refresh();
        }
    }
}
