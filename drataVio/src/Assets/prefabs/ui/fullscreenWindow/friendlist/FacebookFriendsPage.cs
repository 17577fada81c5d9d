/*
 * Declares an empty MonoBehaviour component that holds no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.prefabs.ui.fullscreenWindow.friendlist
{
    class FacebookFriendsPage : MonoBehaviour
    {
    }
}
