/*
 * Plays only the victory sound for an unlock-challenge event and uses none of the event's data.
 */
using drataVio.core.serverEvent;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class UnlockChallengeFeedback : AbstractFeedback<UnlockChallengeEvent> {
		public override AbstractFeedback InitFromEvent(UnlockChallengeEvent e) {
			Sound.VICTORY.Play();

			return this;
		}
	}
}
