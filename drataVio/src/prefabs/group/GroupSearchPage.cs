/*
 * Searches groups by name. A search runs on every enable using the current input, which may be
 * empty, and again when the button is clicked or Enter ends the edit. The button stays
 * interactable only while CheckLength accepts the trimmed term between 0 and the maximum name
 * length. During a search only the loading hint is visible. The result then shows either the
 * no-data hint or the list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using scene;
using scene.audio;
using UnityEngine.SocialPlatforms;
using Facebook.Unity.Canvas;

namespace prefabs.group
{
	public class GroupSearchPage : AFullscreenSubpage
	{
		public GroupListScroller	groupListScroller;
		public GameObject			loadingHint;
		public GameObject			noDataHint;
		public InputField			searchInput;
		public Button				searchButton;

		public GroupPageController	parent;

		private void OnEnable()
		{
			Search();
		}

		public override string GetTitle()
		{
			// This subpage shows no title.
			return "";
		}

		public void OnSearchInputValueChanged()
		{
			string newValue = searchInput.text.Trim();
			searchButton.interactable = drataVio.core.Extensions.CheckLength(newValue, 0, drataVio.models.Group.MAX_NAME_LENGTH);
		}

		public void OnSearchInputEndEdit()
		{
			// Enter ends in a newline in Input.inputString, and this starts the search. Other ways
			// of ending the edit do not.
			if (Input.inputString.EndsWith("\n"))
			{
				OnStartSearchClick();
			}
		}

		public void OnStartSearchClick()
		{
			// This also blocks the Enter path while the term's length is rejected.
			if (!searchButton.interactable) return;
			
			Sound.BUTTON.Play();
			Search();
		}

		private void Search()
		{
			string searchTerm = searchInput.text.Trim();

			loadingHint.SetActive(true);
			groupListScroller.SetActive(false);
			noDataHint.SetActive(false);

			// The last argument asks for offset or page 0. The scroller receives chunkSize and the
			// term, presumably to request further chunks.
			var act = new SearchGroup(new ActionButton(searchButton), searchTerm, 0);

			act.Run(result =>
			{
				loadingHint.SetActive(false);

				if (result.groups.Length == 0)
				{
					noDataHint.SetActive(true);
					return;
				}

				groupListScroller.SetData(result.groups, result.chunkSize, searchTerm);
				groupListScroller.SetActive(true);
			});
		}
	}
}
