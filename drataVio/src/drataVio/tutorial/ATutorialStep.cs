/*
 * Base for a tutorial step whose completion is kept in the user's tutorial list and in a local
 * DataStore flag under the step name.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace drataVio.tutorial
{
	public abstract class ATutorialStep
	{
		protected string name { get; set; }
		public string text { get; protected set; }
		public bool useFemaleSpeaker { get; protected set; }
		public bool noSound { get; protected set; }



		// override if more than just complete gets called
		public virtual bool Init()
		{
			return true;
		}

		public virtual void Complete()
		{
			// The local record is written once, but the completion request is sent on every call.
			if (!Models.user.tutorial.Contains(name))
			{
				Models.user.tutorial.Add(name);
				DataStore.SetInt(name, 1);
			}
			new ModifyUserSystem("tutorialComplete", name).Run();
		}

		public bool IsCompleted()
		{
			return Models.user.tutorial.Contains(name) || DataStore.GetInt(name, 0) == 1;
		}
	}
}
