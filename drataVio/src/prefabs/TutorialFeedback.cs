/*
 * Presents a tutorial step: its text, the male or female speaker image, and a sound unless the
 * step turns sound off. The guide button, wired once in Awake, opens the battle guide's gym
 * chapter only for a TrainingHint step, then moves to the next feedback.
 */
using drataVio.core;
using drataVio.tutorial;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class TutorialFeedback : AbstractFeedback {
		public Text text;

		public Image guy;
		public Image girl;

		public Button guideButton;

		/// <summary>
		/// Kept by SetData so the listener added once in Awake acts on the current step.
		/// </summary>
		private ATutorialStep _step;


		private void Awake() {
			guideButton.onClick.AddListener(() => {
				Sound.BUTTON.Play();

				if (_step is TrainingHint) {
					Fullscreen.Show<prefabs.battleGuide.BattleGuide>(p => p.ShowBuildingChapter("gym"));
				}

				Feedback.Next();
			});
		}

		public AbstractFeedback SetData(ATutorialStep step) {
			_step = step;

			text.text = _step.text;

			guy.SetActive(!step.useFemaleSpeaker);
			girl.SetActive(step.useFemaleSpeaker);

			if (!_step.noSound) {
				Sound.FEEDBACK.Play();
			}

			return this;
		}
	}
}
