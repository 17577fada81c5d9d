using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class GroupWarSectorSolo : ATutorialStep
	{
		public static string stepName = "groupWarSector.solo";

		public GroupWarSectorSolo()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.groupWarSector.solo");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Shown on every call while the user has no group, because Complete never records it.
			return !Models.user.hasGroup;
		}

		public override void Complete()
		{
			// do nothing to make it repeat until chosen group
		}
	}
}
