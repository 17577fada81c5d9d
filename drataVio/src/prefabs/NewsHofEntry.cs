/*
 * One hall-of-fame row: SetData shows and fills it with logo, name and group line, and Hide
 * deactivates it.
 */
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NewsHofEntry : MonoBehaviour
    {
        public Logo logo;
        public Text nick;
        public Text group;

        public void SetData(UserProfile user) {
            gameObject.SetActive(true);
            logo.SetData(user, true);
            this.nick.text = user.name;
            // Users without a group get an empty line; otherwise the group name, " - " and the
            // localized rank.
            this.group.text = user.group == null ? string.Empty : user.group.name + " - " + Models.i18n.Get("group.rank."+ user.groupRank);
        }

        public void Hide() 
        {
            gameObject.SetActive (false);
        }
    }
}
