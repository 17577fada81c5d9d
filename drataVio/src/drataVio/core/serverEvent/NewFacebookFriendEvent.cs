/*
 * Carries a user profile, a portal user ID and a first and last name. Fire hands this instance to
 * the static On handlers and skips the call when none exist.
 */
using drataVio.models.profiles;

namespace drataVio.core.serverEvent
{
    public class NewFacebookFriendEvent : IServerEvent
    {
        public IUserProfile profile;
        public string portalUserID;
        public string firstName;
        public string lastName;

        public delegate void OnNewFacebookFriendEventDelegate(NewFacebookFriendEvent e);
        public static event OnNewFacebookFriendEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
