/*
 * Plain data for one chat message: its channel, ID, timestamp, text and writer; chatType picks the
 * history Chat stores it in.
 */
using drataVio.models.profiles;
using drataVio.models.server;
using models.types;
using System;
using ChatTypes = drataVio.models.types.Chat;

namespace drataVio.models.chat
{
	public sealed class Message 
	{
		public ChatTypes.Channel chatType;
		public int messageID;
		public DateTime dt;
		public string message;
		public IProfile writer;
	}
}
