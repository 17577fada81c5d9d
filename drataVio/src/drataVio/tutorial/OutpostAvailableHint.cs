using System.Linq;
using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class OutpostAvailableHint : ATutorialStep
	{
		public static string stepName = "outpostAvailable";

		public OutpostAvailableHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.outpostAvailable");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Shown once the user's iteration passes the lowest configured outpostID. Min throws
			// if outposts is empty.
			if (Models.user.iteration <= Models.con.outposts.Min(x => x.Value.outpostID))
			{
				return false;
			}

			Complete();
			return true;
		}
	}
}
