/*
 * Shows one message thread: marks it read when its status is "unread", builds the title from the
 * participants, lists the posts, and offers a reply field only if every participant is a user
 * profile. The reply button is enabled only for non-empty input. Sending a reply calls Init again
 * with the same thread and the post list returned by the action.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models.profiles;

namespace prefabs.messaging
{
	public class ThreadViewPage : FullscreenWindow
	{
		[SerializeField] public Text titleText;
		[SerializeField] public Logo userLogo;
		[SerializeField] public ThreadPost postPrefab;
		[SerializeField] public GameObject postList;
		[SerializeField] public GameObject replyField;
		[SerializeField] public InputField replyInput;
		[SerializeField] public Button replyButton;
		[SerializeField] public GameObject replyButtonDisable;

		private drataVio.models.messaging.Thread _thread;

		public void Init(drataVio.models.messaging.Thread thread, drataVio.models.messaging.Post[] posts)
		{
			_thread = thread;

			if (_thread.status == "unread")
			{
				new drataVio.core.actions.MarkThreadRead(_thread.threadID).Run();
			}

			titleText.text = MessagingTitleTool.BuildThreadTitle(_thread.participants);

			userLogo.SetData(drataVio.models.Models.user, true);

			// Participants that are not user profiles hide the reply field; All returns true for
			// an empty list.
			var showReplyField = thread.participants.All(p => p is drataVio.models.profiles.IUserProfile);

			replyField.SetActive(showReplyField);

			using (var adder = drataVio.core.Pool.Adder(postPrefab))
			{
				foreach (var post in posts)
				{
					// The second argument marks posts written by the viewer or the viewer's group.
					adder.AddTo(postList).Init(post, post.writer.IsMyUserOrGroup());
				}
			}

			// Clearing the input and then calling OnReplyValueChanged leaves the reply button
			// disabled, including after a sent reply rebuilds the page.
			replyInput.text = string.Empty;

			OnReplyValueChanged();
		}

		public void OnReplyValueChanged()
		{
			var enoughCharacters = !string.IsNullOrEmpty(replyInput.text);

			replyButton.interactable = enoughCharacters;
			replyButtonDisable.SetActive(!enoughCharacters);
		}

		public void OnReplyButtonClick()
		{
			scene.audio.Sound.BUTTON.Play();

			// Empty input is checked again here, so a click never sends an empty reply.
			if (!string.IsNullOrEmpty(replyInput.text))
			{
				new drataVio.core.actions.SendReply(new drataVio.core.actions.ActionButton(replyButton), _thread,
					replyInput.text).Run(result => { Init(_thread, result.thread); });
			}
		}
	}
}
