using drataVio.core;
using drataVio.models;

namespace drataVio.tutorial
{
	public class EnergyHint : ATutorialStep
	{
		public static string stepName = "energy";

		public EnergyHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.energy");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// Shown only once energy is below 1. At 1 or above it stays pending for a later call.
			if (Models.town.GetEnergyLevel() >= 1F)
			{
				return false;
			}

			Complete();
			return true;
		}
	}
}
