/*
 * Fills the town owner panel each time it becomes active. If Controllers.town reports an owner, it
 * shows that owner's logo, name, group and rank. Otherwise it hides the logo and shows the
 * exit-town label.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class TownOwner : MonoBehaviour
	{
		
		public Logo logo;
		public Text username;
		public Text groupName;
		public Text groupRank;
		
		private void OnEnable ()
		{
			var owner = Controllers.town.GetOwner();
			if ( owner != null ) {
				SetData(owner);
			} else {
				SetEmpty();
			}
		}
		
		private void SetData (IUserProfileable profile)
		{
			logo.SetActive(true);
			logo.SetData(profile, false);
			
			username.text = profile.name;
			// With no group, both group lines are blank. The rank label is looked up under
			// "group.rank." followed by the raw rank value.
			groupName.text = profile.group == null ? "" : GroupHelpers.GroupText(profile.group);
			groupRank.text = profile.group == null ? "" : Models.i18n.Get("group.rank." + profile.groupRank);
		}
		
		private void SetEmpty ()
		{
			logo.SetActive(false);
			username.text = "";
			// The empty state reuses the group line for the exit-town label.
			groupName.text = Models.i18n.Get("exitTown");
			groupRank.text = "";
		}
	}
}
