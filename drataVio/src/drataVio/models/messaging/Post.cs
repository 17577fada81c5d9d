/*
 * Plain data for one message in a messaging thread: ID, time, text and writer.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.models.messaging
{
	public sealed class Post
	{
		public int messageID;
		public DateTime dt;
		public string message;
		public IProfile writer;
	}
}
