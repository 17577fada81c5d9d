using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class BikeHint : ATutorialStep
	{
		public static string stepName = "bike";

		public BikeHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.bike");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Unconditional: completes on Init and always asks for the text.
			Complete();
			return true;
		}
	}
}
