/*
 * Shows the user's group logo, name and rank. It falls back to a no-group label, with the logo and
 * rank hidden, when the user has no group.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs.profile
{
    public class ProfileGroupInfo : MonoBehaviour
    {
        public Logo groupIcon;
        public Text groupName;
        public Text groupStatus;

        public void RefreshGroup(IUserProfileable user)
        {
            groupIcon.SetActive(user.group != null);
            groupStatus.SetActive(user.group != null);

            if (user.group == null)
            {
                groupName.text = Models.i18n.Get("profile.noGroup");
            }
            else
            {
                groupIcon.SetData(user.group, true);
                groupName.text = UserHelpers.GroupText(user);
                // The rank text key is built from the groupRank value.
                groupStatus.text = Models.i18n.Get("group.rank." + user.groupRank);
            }
        }
    }
}
