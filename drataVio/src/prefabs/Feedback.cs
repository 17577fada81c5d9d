/*
 * Static entry point for feedback messages. Every call looks up the FeedbackController held by
 * App.instance.feedback and forwards to it, so callers never keep a reference to the controller
 * themselves.
 */
using drataVio;
using drataVio.tutorial;
using prefabs;
using scene.audio;
using UnityEngine;

namespace prefabs
{
	public static class Feedback
	{
		/// <summary>
		/// The controller is looked up again on every call rather than cached, so it always follows
		/// whatever App.instance holds at that moment.
		/// </summary>
		private static FeedbackController feedback ()
		{
			return App.instance.feedback;
		}
		
		// delegates to FeedbackController
		public static void Show ()
		{
			feedback().Show();
		}

		public static void Next ()
		{
			feedback().Next();
		}

		/// <summary>
		/// Returns the controller's own result, so the caller can keep working on the same
		/// controller.
		/// </summary>
		public static FeedbackController AddFeedbackMessage (string message, Sound sound)
		{
			return feedback().AddFeedbackMessage(message, sound);
		}

		// special feedback messages
		
		public static FeedbackController AddTutorialStep (ATutorialStep step)
		{
			return feedback().AddTutorialStep(step);
		}

		public static void AddPaymentOffer ()
		{
			feedback().AddPaymentOffer();
		}

		public static void AddDailyReward ()
		{
			feedback().AddDailyReward();
		}

		public static void AddNewsFlash ()
		{
			feedback().AddNewsFlash();
		}

		public static void DiscardBattleReport (int battleID)
		{
			feedback().DiscardBattleReport(battleID);
		}
	}
}
