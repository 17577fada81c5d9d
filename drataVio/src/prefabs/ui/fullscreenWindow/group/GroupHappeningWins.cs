/*
 * Shows a group's happeningWins count as text, formatted by "N0" with group separators.
 */
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.ui.fullscreenWindow.group
{
	public class GroupHappeningWins : MonoBehaviour
	{
		[SerializeField]
		private Text ghWins;

		public void Init(IGroupProfileable group)
		{
			ghWins.text = group.happeningWins.ToString("N0");
		}
	}
}
