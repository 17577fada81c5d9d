using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class GroupNoChurchHint : ATutorialStep
	{
		public static string stepName = "groupNoChurch";

		public GroupNoChurchHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.groupNoChurch");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Completed in both branches so it never triggers again, but the text appears only
			// while there is no church.
			if (Models.town.buildings["church"].level > 0)
			{
				Complete();
				return false;
			}

			Complete();
			return true;
		}
	}
}
