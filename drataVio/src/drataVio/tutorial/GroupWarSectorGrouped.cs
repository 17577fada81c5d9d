using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class GroupWarSectorGrouped : ATutorialStep
	{
		public static string stepName = "groupWarSector.grouped";

		public GroupWarSectorGrouped()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.groupWarSector.grouped");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Waits until the user has a group. Before that, GroupWarSectorSolo's Init returns
			// true instead.
			if (!Models.user.hasGroup)
			{
				return false;
			}

			Complete();
			return true;
		}
	}
}
