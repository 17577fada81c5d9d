/*
 * Shows one localized subtitle line at startTime for duration seconds, then clears it, writing a
 * label for each change to subs.currentAction.
 */
namespace drataVio.cutscene.subtitles
{
	using UnityEngine;
	using RSG;
	using models;
	using core;

	public class Sub : AAction
	{
		public float startTime;
		public float duration;
		public string key;
		public string position = "bottom";

		public override IPromise Run(Subtitles subs)
		{
			return App.promiseTimer.WaitUntil(timeData => !_parent.isRunning || timeData.elapsedTime >= startTime)
				.Then(delegate() {
					if (_parent.isRunning)
					{
						subs.display.alignment = GetAlignment();
						subs.display.text = Models.i18n.Get(key);
						// For example, key "intro" at 2.5 gives "intro @2.5", and with duration 3
						// the clear writes "clear @5.5".
						subs.currentAction = key + " @" + startTime;
					}
					// duration counts from when the line appeared; if the cutscene stops, the text
					// is left on screen.
					return App.promiseTimer.WaitUntil(timeData => {
						if (_parent.isRunning && timeData.elapsedTime >= duration)
						{
							subs.display.text = string.Empty;
							subs.currentAction = "clear @" + (startTime + duration);
						}
						return !_parent.isRunning || timeData.elapsedTime >= duration;
					});
				});
		}

		private TextAnchor GetAlignment()
		{
			switch (position)
			{
				case "top":
					return TextAnchor.UpperCenter;
				// Any value other than "top", including the default "bottom", anchors at lower
				// centre.
				default:
					return TextAnchor.LowerCenter;
			}
		}
	}
}
