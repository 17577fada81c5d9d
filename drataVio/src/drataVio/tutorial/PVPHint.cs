using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class PVPHint : ATutorialStep
	{
		public static string stepName = "pvp";

		public PVPHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.pvp");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Held back until the user has at least one rank point.
			if (Models.user.rankPoints < 1)
			{
				return false;
			}

			Complete();
			return true;
		}
	}
}
