/*
 * Plain data for a messaging thread: its ID, time, a message ID and text, status and participants.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.models.messaging
{
	public sealed class Thread
	{
		public int threadID;
		public DateTime dt;
		public int messageID;
		public string message;
		public string status;
		public IProfile[] participants;
	}
}
