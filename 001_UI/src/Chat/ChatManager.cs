using System.Collections;
using System.Collections.Generic;
using DB;

namespace Chat
{
	/// <summary>
	/// The player's chat channels: the kingdom's and the alliance's channel ids, and per channel how
	/// many messages the player has not read. Login data "chat": {kingdom_channel_id,
	/// alliance_channel_id, unread: {channel id: count}}; each push "chat_message" is one message
	/// with its "channel_id", counted as unread unless the player sent it.
	/// </summary>
	public class ChatManager
	{
		public long kingdomChannelId;
		public long allianceChannelId;
		private Dictionary<long, int> _unreadCounts = new Dictionary<long, int>();

		public void Init()
		{
			MessageHub.inst.GetPortByAction("chat_message").RemoveEvent(OnChatMessage);
			MessageHub.inst.GetPortByAction("chat_message").AddEvent(OnChatMessage);
		}

		public void Decode(Hashtable data)
		{
			_unreadCounts.Clear();
			if (data == null)
				return;
			DatabaseTools.UpdateData(data, "kingdom_channel_id", ref kingdomChannelId);
			DatabaseTools.UpdateData(data, "alliance_channel_id", ref allianceChannelId);
			Hashtable unread = data["unread"] as Hashtable;
			if (unread == null)
				return;
			foreach (DictionaryEntry entry in unread)
			{
				long channelId;
				int count;
				if (long.TryParse(entry.Key.ToString(), out channelId) && int.TryParse(entry.Value.ToString(), out count))
					_unreadCounts[channelId] = count;
			}
		}

		public int GetChannelUnreadCount(long channelId)
		{
			int count;
			return _unreadCounts.TryGetValue(channelId, out count) ? count : 0;
		}

		private void OnChatMessage(object orgData)
		{
			Hashtable data = orgData as Hashtable;
			if (data == null)
				return;
			long channelId = 0;
			DatabaseTools.UpdateData(data, "channel_id", ref channelId);
			ChatMessage message = new ChatMessage();
			message.Decode(data);
			if (message.senderUid != PlayerData.inst.uid)
				_unreadCounts[channelId] = GetChannelUnreadCount(channelId) + 1;
		}
	}
}
