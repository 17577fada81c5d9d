/*
 * A generic feedback whose SetData shows any text, plays the sound the caller chooses, and returns
 * itself.
 */
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class MessageFeedback : AbstractFeedback {
		public Text text;


		public AbstractFeedback SetData(string message, Sound sound) {
			text.text = message;

			sound.Play();

			return this;
		}
	}
}
