/*
 * Drives the friends window, which switches between an in-game friend page and a Facebook friend
 * page and shows a player search panel beside both. Awake registers the window with its navigation
 * group and selects the friends page. Each OnEnable and each navigation change runs ShowPage,
 * which reloads the chosen list and repeats the current search. Entries in the lists call
 * UpdateFriendListFromSearch and UpdateSearchFromFriendList, so a friend status changed in one
 * list is mirrored in the other.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;

namespace prefabs
{
    public class FriendlistPageController : FullscreenWindow, INavigationChangeListener
    {
        [Header("Basics")] public Text title;

        public GameObject noFriendsHint;
        public GameObject loadingHint;

        public NavItemGroup navigation;
        
        [Space]
        [Header("Ingame Friends")] public NavItem navFriends;

        public FriendlistScroller friendsScroller;

        [Header("Facebook Friends")] public NavItem navFacebook;

        public FacebookScroller facebookScroller;
        public GameObject fbAuthenticationHint;
        public Button fbAuthenticationButton;

        [Header("Player Search")] public PlayerSearchScroller searchScroller;
        public InputField searchInput;
        public Button searchButton;
        public GameObject noSearchResults;
        public GameObject searchLoading;

        [Space]
        [Header("OS specific (will only be used on some platforms)")] public Button inviteWhatsApp;
        public Button inviteFacebook;

        /// <summary>
        /// When true, the Facebook page loads friends directly; when false, it first asks for an
        /// access token.
        /// </summary>
        private bool _fbAccessTokenChecked;

        /// <summary>
        /// Start runs after Awake and the first OnEnable. So this hides the Facebook tab and the
        /// invite button, and sets the token flag, after the first page has already been shown.
        /// </summary>
        private void Start()
        {
            navFacebook.SetActive(false);
            inviteFacebook.SetActive(false);
            
            _fbAccessTokenChecked = true;
        }

        

        private void Awake()
        {
            navigation.Register(this);
            // The friends page is selected here so that the OnEnable that follows has a current
            // page to show.
            navigation.SetCurrent(navFriends);
        }

        private void OnEnable()
        {
            // Runs on every enable, so reopening the window reloads the current list and the
            // search.
            ShowPage(navigation.current);
        }

        private void SetTitle(NavItem page)
        {
            // Any page other than navFriends gets the Facebook title.
            title.text = Models.i18n.Get(page == navFriends ? "friendlist.title.friends" : "friendlist.title.facebook");
        }

        /// <summary>
        /// Called by search result entries after a friend action, and it targets whichever list is
        /// visible. The friends scroller may add or drop the player, so the empty hint is
        /// recomputed from the new state.
        /// </summary>
        public void UpdateFriendListFromSearch(IUserProfileable newData)
        {
            if (navigation.current == navFriends)
            {
                friendsScroller.UpdateData(newData);
                friendsScroller.SetActive(!friendsScroller.IsEmpty());
                noFriendsHint.SetActive(friendsScroller.IsEmpty());
            }
            else
            {
                // The Facebook scroller only updates players it already holds.
                facebookScroller.UpdateData(newData);
                noFriendsHint.SetActive(facebookScroller.IsEmpty());
                facebookScroller.SetActive(!facebookScroller.IsEmpty());
            }
        }

        public void UpdateSearchFromFriendList(IUserProfileable newData) => searchScroller.UpdateData(newData);


        private void ShowPage(NavItem page)
        {
            SetTitle(page);

            if (page == navFriends)
            {
                ShowFriendPage();
            }
            else
            {
                ShowFacebookPage();
            }
        }

        private void ShowFriendPage()
        {
            // The loading hint stays on until AssignFriendResult handles the first chunk.
            loadingHint.SetActive(true);
            facebookScroller.SetActive(false);
            fbAuthenticationHint.SetActive(false);

            LoadIngameFriends();
            
            // The search is repeated with the current input, so the search panel matches the page
            // just shown.
            Search();
        }

        private void ShowFacebookPage()
        {
            friendsScroller.SetActive(false);

            if (_fbAccessTokenChecked)
            {
                LoadFacebookFriends();
            }
            else
            {
                HandleFacebookAccessToken();
            }
            
            Search();
        }

        private void HandleFacebookAccessToken()
        {
            // On success, the token is sent to refresh the Facebook friends and the list is filled
            // from the result. On failure, the authentication hint replaces the no-friends hint so
            // the player can log in with fbAuthenticationButton.
            FacebookHelper.GetAccessToken().Then(accessToken =>
            {
                fbAuthenticationHint.SetActive(false);
                loadingHint.SetActive(true);
                    
                new RefreshFacebookFriends(new ActionButton(fbAuthenticationButton), accessToken)
                    .Run(result =>
                    {
                        loadingHint.SetActive(false);
                        AssignFacebookFriendResult(result);
                    });
                    
                // The flag is set as soon as the refresh request is started, not when its result
                // arrives.
                _fbAccessTokenChecked = true;
            }, e =>
            {
                noFriendsHint.SetActive(false);
                fbAuthenticationHint.SetActive(true);
            }).Done();
        }

        private void LoadIngameFriends()
        {
            // Offset 0 asks for the first chunk; later chunks are requested by the scroller
            // itself.
            new GetFriendList(0)
                .Run(AssignFriendResult);
        }

        /// <summary>
        /// An empty first chunk hides the scroller and shows the no-friends hint. Otherwise the
        /// chunk size is passed on, so the scroller knows when paging ends.
        /// </summary>
        private void AssignFriendResult(GetFriendList.Result result)
        {
            loadingHint.SetActive(false);
            
            if (result.friends.Length != 0)
            {
                friendsScroller.SetActive(true);
                friendsScroller.SetData(result.friends, result.chunkSize);
                noFriendsHint.SetActive(false);
            }
            else
            {
                friendsScroller.SetActive(false);
                noFriendsHint.SetActive(true);
            }
        }
        
        private void LoadFacebookFriends()
        {
            new GetFacebookFriendList(0)
                .Run(AssignFacebookFriendResult);
        }
        
        private void AssignFacebookFriendResult(GetFacebookFriendList.Result result)
        {
            if (result.facebookFriends.Length != 0)
            {
                facebookScroller.SetActive(true);
                facebookScroller.SetData(result.facebookFriends, result.chunkSize);
                noFriendsHint.SetActive(false);
            }
            else
            {
                facebookScroller.SetActive(false);
                noFriendsHint.SetActive(true);
            }
        }

        private void Search()
        {
            // The term is trimmed, so spaces alone count as an empty term.
            string searchTerm = searchInput.text.Trim();
            
            // An empty term clears the search panel entirely.
            if (searchTerm.Length == 0)
            {
                searchScroller.SetActive(false);
                noSearchResults.SetActive(false);
                searchLoading.SetActive(false);
                
                return;
            }

            // A term outside the username length range starts no request and leaves the earlier
            // results on screen.
            if (!searchTerm.CheckLength(drataVio.models.User.MIN_USERNAME_LENGTH, drataVio.models.User.MAX_USERNAME_LENGTH))
            {
                return;
            }

            searchScroller.SetActive(false);
            noSearchResults.SetActive(false);
            searchLoading.SetActive(true);
            
            // Offset 0 fetches the first chunk. The term is handed to the search scroller so that
            // its paging repeats the same query.
            new SearchUsers(new ActionButton(searchButton), searchTerm, 0)
                .Run(result =>
                {
                    searchLoading.SetActive(false);

                    if (result.users.Length != 0)
                    {
                        searchScroller.SetActive(true);
                        searchScroller.SetData(result.users, result.chunkSize, searchTerm);
                    }
                    else
                    {
                        searchScroller.SetActive(false);
                        noSearchResults.SetActive(true);
                    }
                });
        }


        /*
         * Event-handler
         */

        public void OnSearchInputValueChanged()
        {
            string searchTerm = searchInput.text.Trim();
            
            // The button stays usable for an empty term, so a search can clear the panel, and for
            // a term within the username length limits. Any other length disables it.
            searchButton.interactable = searchTerm.Length == 0 || searchTerm.CheckLength(drataVio.models.User.MIN_USERNAME_LENGTH, drataVio.models.User.MAX_USERNAME_LENGTH);
        }

        public void OnSearchInputEndEdit()
        {
            // Searches only when the typed input ends in a newline, so leaving the field without
            // pressing Return does not search.
            if (Input.inputString.EndsWith("\n"))
            {
                OnStartSearchClick();
            }
        }

        public void OnStartSearchClick()
        {
            // Checking the button's state makes the Return-key path obey the same length rule as
            // the button.
            if (!searchButton.interactable) return;
            
            scene.audio.Sound.BUTTON.Play();

            Search();
        }

        public void OnFbAuthenticateClick()
        {
            scene.audio.Sound.BUTTON.Play();
            
            HandleFacebookAccessToken();
        }

        public void OnFacebookInviteClick()
        {
            scene.audio.Sound.BUTTON.Play();

            // The invite text is filled with the player's name and the game page URL from the
            // configuration.
            string inviteText = Models.i18n.Get("friends.inviteFacebookText",
                "name", Models.user.name,
                "storeUrl", Models.con.game.TryGetUrl("gamePage")
            );

            // An invite goes out only when an access token is available. Otherwise an error dialog
            // tells the player they are not logged in to Facebook.
            FacebookHelper.GetAccessToken().Then(_ =>
            {
                Facebook.Unity.FB.AppRequest(inviteText,
                    title: Models.i18n.Get("friends.inviteFacebookTitle"));
            }).Catch(_ => { Dialog.Error(Models.i18n.Get("friends.errFbNotLoggedIn")); }).Done();
        }

        public void OnMailInviteClick()
        {
            scene.audio.Sound.BUTTON.Play();

            string inviteText = Models.i18n.Get("friends.inviteMailText",
                "name", Models.user.name,
                "storeUrl", Models.con.game.TryGetUrl("gamePage")
            );
            string inviteTitle = Models.i18n.Get("friends.inviteMailTitle");

            // Opens the mail client with no recipient, the title as the subject and the invite
            // text as the body.
            Application.OpenURL("mailto:?subject=" + inviteTitle + "&body=" + inviteText);
        }

        public void OnWhatsAppInviteClick()
        {
        }
        

        public void OnNavigationChange(NavigationEvent evt)
        {
            // Each tab change reloads the page just chosen.
            ShowPage(evt.currentItem);
        }
    }
}
