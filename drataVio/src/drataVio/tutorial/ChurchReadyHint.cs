using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class ChurchReadyHint : ATutorialStep
	{
		public static string stepName = "churchReady";

		public ChurchReadyHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.churchReady");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Stays pending until the church is built (level above zero). Only then is it
			// completed and shown.
			if (Models.town.buildings["church"].level <= 0)
			{
				return false;
			}

			Complete();
			return true;
		}
	}
}
