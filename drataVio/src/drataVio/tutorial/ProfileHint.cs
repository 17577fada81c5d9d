using drataVio.core;
using drataVio.models;
using scene.audio;

namespace drataVio.tutorial
{
	public class ProfileHint : ATutorialStep
	{
		public static string stepName = "profile";

		public ProfileHint()
		{
			name = stepName;
			useFemaleSpeaker = true;
			text = Models.i18n.Get("tutorial.step.profile");
		}

		// return true to indicate that instantly after Init() the text needs to be shown
		// return false if you did multiple step completes (f.e. recursive calls)
		public override bool Init()
		{
			// No precondition. Like AvatarHint, it uses the female speaker and completes on Init.
			Complete();
			return true;
		}
	}
}
