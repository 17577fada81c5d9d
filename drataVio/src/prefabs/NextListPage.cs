/*
 * Lists every queued town entry as pooled NextListItem rows. The list is rebuilt whenever the town
 * changes while the page is enabled, and the page closes itself once the queue is empty.
 */
using System.Linq;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class NextListPage : Page
	{
		public NextListItem itemPrefab;
		public LayoutGroup itemContainer;

		private void OnEnable()
		{
			Town.Changed += OnTownChanged;
			Refresh();
		}

		private void OnDisable()
		{
			Town.Changed -= OnTownChanged;
		}

		private void OnTownChanged()
		{
			Refresh();
		}

		private void Refresh()
		{
			if (Models.town.next.Count == 0)
			{
				Close();
				return;
			}

			using (var addItem = Pool.Adder(itemPrefab))
			{
				// Entries of class unitBattle come first, because descending order puts true
				// before false. All entries are then sorted by earliest end time.
				foreach (var next in Models.town.next.Values.OrderByDescending(v => v.clazz == drataVio.models.types.NextEntry.Clazz.unitBattle).ThenBy(v => v.dtEnd))
					addItem.AddTo(itemContainer).SetData(next);
			}
		}

		public override string GetTitle()
		{
			return Models.i18n.Get("nextList");
		}
	}
}
