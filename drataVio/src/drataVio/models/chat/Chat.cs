/*
 * Keeps per-channel chat history in one static instance. Init creates it and subscribes to
 * incoming chat message events; each message is stored in its channel's history and then passed to
 * OnBroadcast listeners. Static readers reach the instance for channel messages, the highest
 * message ID or the current system message. Each ChatHistory keeps at most 50 messages, dropping
 * the oldest first.
 */
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models.server;
using models.types;
using System;
using System.Collections.Generic;

using ChatTypes = drataVio.models.types.Chat;
using System.Linq;

namespace drataVio.models.chat
{
	sealed class Chat
	{
		public delegate void OnChatMessageBroadcast(Message msg);
		public static event OnChatMessageBroadcast OnBroadcast;

		static Chat _instance;
		public static void Init()
		{
			// A second Init throws instead of letting another instance subscribe to message events
			// as well.
			if (_instance != null) { throw new System.InvalidOperationException("chat instance already exists"); }
			_instance = new Chat();
		}
		/// <summary>
		/// Only these four channels exist; any other channel value makes GetChannel throw.
		/// </summary>
		Dictionary<ChatTypes.Channel, ChatHistory> _channels = new Dictionary<ChatTypes.Channel, ChatHistory>
		{
			{ChatTypes.Channel.lang, new ChatHistory ()},
			{ChatTypes.Channel.global, new ChatHistory ()},
			{ChatTypes.Channel.group, new ChatHistory ()},
			{ChatTypes.Channel.system, new ChatHistory ()},
		};

		Chat()
		{
			ChatMessageEvent.On += OnChatMessage;
		}

		void OnChatMessage(ChatMessageEvent e)
		{
			// Stored before broadcasting, so listeners already find the new message in the
			// history.
			AddMessage(e.message.chatType, e.message);
			Broadcast(e.message);
		}

		void Broadcast(Message msg)
		{
			if (OnBroadcast != null) { OnBroadcast(msg); }
		}

		void AddMessage(ChatTypes.Channel type, Message msg)
		{
			GetChannel(type).AddMessage(msg);
		}

		public static IEnumerable<Message> GetChannelMessages(ChatTypes.Channel type, int msgNum = -1)
		{
			// -1, the default, returns the whole history; any other count returns up to that many
			// of the newest messages.
			if(msgNum == -1)
			{
				return GetChannel(type).GetAllMessages();
			}

			return GetChannel(type).GetLastMessages(msgNum);
		}

		public static Message GetCurrentSystemMessage()
		{
			// Reads _instance without the null check GetChannel does; gives the oldest stored
			// system message dated after server now, or null.
			return _instance._channels[ChatTypes.Channel.system].GetFirstMessageAfterDt(App.ServerNow);
		}

		public static int GetMaxMessageID(ChatTypes.Channel type)
		{
			// Returns 0 before Init instead of throwing.
			if (_instance == null) { return 0; }
			return GetChannel(type).GetMaxMessageID();
		}

		static ChatHistory GetChannel(ChatTypes.Channel channel)
		{
			if (_instance == null) { throw new InvalidOperationException("instance is null"); }
			ChatHistory history;
			if (!_instance._channels.TryGetValue(channel, out history)) { throw new ArgumentException("chat channel " + channel + " doesn't exist"); }
			return history;
		}
	}

	class ChatHistory
	{
		public const int MAX_ENTRIES = 50;
		readonly Queue<Message> messages = new Queue<Message>(MAX_ENTRIES);

		public void AddMessage(Message msg)
		{
			// Evicts the oldest entry when full, e.g. the 51st add drops the first message.
			if (messages.Count >= MAX_ENTRIES) { messages.Dequeue(); }
			messages.Enqueue(msg);
		}

		public IEnumerable<Message> GetAllMessages()
		{
			return messages;
		}

		public IEnumerable<Message> GetLastMessages(int num)
		{
			return messages.TakeLast(num);
		}

		public Message GetFirstMessageAfterDt(DateTime dt)
		{
			return messages.FirstOrDefault(x => x.dt > dt);
		}

		public int GetMaxMessageID()
		{
			// DefaultIfEmpty makes an empty history yield 0 instead of Max throwing.
			return messages.Select(m => m.messageID).DefaultIfEmpty().Max();
		}
	}
}
