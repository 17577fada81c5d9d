/*
 * Lists the current group's wars above a summary block. The list reloads only when a group change
 * event fires while the page is enabled. OnEnable itself starts no load.
 */
using UnityEngine;
using UnityEngine.UI;
using prefabs;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

namespace prefabs.group
{
	public class GroupWarsPage : AFullscreenSubpage
	{
		public GroupWarListScroller	listScroller;
		public GameObject			loadingHint;
		public GameObject			noDataHint;
		public GroupWarInfo			stats;

		private void OnEnable()
		{
			ChangeEventSource<Group>.Changed += Refresh;
		}

		private void OnDisable()
		{
			ChangeEventSource<Group>.Changed -= Refresh;
		}

		public override string GetTitle()
		{
			return GroupHelpers.GroupText(Models.group);
		}

		/// <summary>
		/// Shows only the loading hint, refreshes the summary from the stored group, then fetches
		/// the wars. The result shows either the no-data hint or the list.
		/// </summary>
		private void Refresh()
		{
			loadingHint.SetActive(true);
			listScroller.SetActive(false);
			noDataHint.SetActive(false);
			
			stats.Init(Models.group);

			var act = new GetGroupWars();
			act.Run(result =>
			{
				loadingHint.SetActive(false);

				if (result.groupWars.Length == 0)
				{
					noDataHint.SetActive(true);
					return;
				}

				listScroller.SetData(result.groupWars);
				listScroller.SetActive(true);
			});
		}
	}
}
