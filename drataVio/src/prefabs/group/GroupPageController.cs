/*
 * Hosts the group subpages behind a navigation bar, where each NavItem carries an
 * AFullscreenSubpage payload that is switched on or off as the current item changes. Awake
 * registers as navigation listener and opens My Group or Search depending on group membership.
 * While enabled, changes to the user or group models call Refresh, which shows or hides nav items
 * and falls back to a default page when the current item was hidden. Choosing Create is cancelled
 * with a feedback message when the user cannot create a group.
 */
using drataVio.core;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
	public class GroupPageController : FullscreenWindow, INavigationChangeListener
	{
		[SerializeField] public Text title;
		[SerializeField] public NavItemGroup navigation;
		[SerializeField] public NavItem myGroupButton;
		[SerializeField] public NavItem groupWarsButton;
		[SerializeField] public NavItem editButton;
		[SerializeField] public NavItem searchButton;
		[SerializeField] public NavItem createButton;


		private void Awake()
		{
			navigation.Register(this);
			SetPage(drataVio.models.Models.user.hasGroup ? myGroupButton : searchButton);
		}

		private void OnEnable()
		{
			drataVio.models.Models.AddListener(drataVio.models.Models.Types.user | drataVio.models.Models.Types.group, Refresh);
		}

		private void OnDisable()
		{
			drataVio.models.Models.RemoveListener(Refresh);
		}

		/// <summary>
		/// SwitchPage reads navigation.current as the previous page, so it must run before
		/// SetCurrent moves the selection.
		/// </summary>
		private void SetPage(NavItem navItem)
		{
			if (navItem == navigation.current)
			{
				return;
			}

			SwitchPage(navigation.current, navItem);

			navigation.SetCurrent(navItem);
		}

		private void SwitchPage(NavItem previousItem, NavItem currentItem)
		{
			// Unity's bool conversion skips a missing previous item, as on the first SetPage from
			// Awake.
			if (previousItem)
			{
				previousItem.GetPayloadAs<AFullscreenSubpage>().SetState(false);
			}

			var page = currentItem.GetPayloadAs<AFullscreenSubpage>();

			page.SetState(true);

			title.text = page.GetTitle();
		}

		public void ShowMyGroup()
		{
			SetPage(myGroupButton);
		}

		public void ShowSearch()
		{
			SetPage(searchButton);
		}

		private void Refresh()
		{
			var hasGroup = drataVio.models.Models.user.hasGroup;

			var canEdit = drataVio.models.profiles.GroupHelpers.CanEditGroup(drataVio.models.Models.group);

			myGroupButton.SetActive(hasGroup);
			groupWarsButton.SetActive(hasGroup);
			// Non-short-circuit & gives the same result as && here; Edit needs both membership and
			// edit rights.
			editButton.SetActive(hasGroup & canEdit);
			createButton.SetActive(!hasGroup);

			// If Refresh just hid the current item, such as My Group after leaving, jump to the
			// default page; otherwise only the title is updated.
			if (!navigation.current.gameObject.activeSelf)
			{
				SetPage(drataVio.models.Models.user.hasGroup ? myGroupButton : searchButton);
			}
			else
			{
				title.text = navigation.current.GetPayloadAs<AFullscreenSubpage>().GetTitle();
			}
		}

		public void OnNavigationChange(NavigationEvent evt)
		{
			// Cancelling keeps the previous page selected and skips SwitchPage.
			if (evt.currentItem == createButton && !drataVio.models.Models.user.CanCreateGroup())
			{
				Feedback
					.AddFeedbackMessage(drataVio.models.Models.i18n.Get("tutorial.step.groupNoChurch"), Sound.NEW_MESSAGE)
					.Show();
				evt.Cancel();
				return;
			}

			SwitchPage(evt.previousItem, evt.currentItem);
		}
	}
}
