using RSG;

namespace drataVio.cutscene {
	// the intro's cutscene: camera flight, subtitles, units, effects and audio run together, then it stops
	public class IntroCutscene : ACutscene {
		public subtitles.Subtitles subs;
		public unit.Units actors;
		public misc.Misc effects;
		public audio.Audio sounds;

		public override void Play () {
			gameObject.SetActive (true);
			_isRunning = true;
			_elapsedTime = 0;
			// Finally runs on rejection as well as on success, so a failing track cannot leave the
			// cutscene running or the subtitles on screen.
			Promise.All (
				rig.StartFlight (this),
				subs.Begin (this),
				actors.Go (this),
				effects.StartEffects (this),
				sounds.Play (this)
			).Finally (delegate {
				subs.End ();
				Stop ();
			}).Done ();
		}
	}
}
