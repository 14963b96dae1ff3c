using System;
using System.Collections;
using DB;

namespace Chat
{
	/// <summary>
	/// One chat message as the chat push carries it: who sent it (name, alliance tag, portrait, lord
	/// title, VIP level, artifact, moderator or not), when, its text and language, what it links to
	/// (traceData), and its machine translation once asked for.
	/// </summary>
	public class ChatMessage
	{
		public long senderUid;
		public string senderName = string.Empty;
		public string senderAllianceTag = string.Empty;
		public int senderIcon;
		public string senderCustomIconUrl = string.Empty;
		public long senderLordTitle;
		public int senderVipLevel;
		public long senderArtifactID;
		public bool isMod;
		public string text = string.Empty;
		public string language = string.Empty;
		public long sendTime;
		public ChatTraceData traceData = new ChatTraceData();

		/// <summary>The language the translation was asked in.</summary>
		public string translateType = string.Empty;
		public bool showTranslated;
		/// <summary>Runs when a translation of the message arrives.</summary>
		public event Action onTranslateEnd;

		private string _translateText = string.Empty;

		/// <summary>The text as the sender wrote it.</summary>
		public string chatText
		{
			get { return text; }
		}

		public string translateText
		{
			get { return _translateText; }
			set
			{
				_translateText = value;
				if (onTranslateEnd != null)
					onTranslateEnd();
			}
		}

		/// <summary>"(alliance tag)name", or the name alone outside an alliance.</summary>
		public string fullName
		{
			get { return string.IsNullOrEmpty(senderAllianceTag) ? senderName : "(" + senderAllianceTag + ")" + senderName; }
		}

		public void Decode(object orgData)
		{
			Hashtable data = orgData as Hashtable;
			if (data == null)
				return;
			DatabaseTools.UpdateData(data, "uid", ref senderUid);
			DatabaseTools.UpdateData(data, "name", ref senderName);
			DatabaseTools.UpdateData(data, "alliance_tag", ref senderAllianceTag);
			DatabaseTools.UpdateData(data, "icon", ref senderIcon);
			DatabaseTools.UpdateData(data, "custom_icon_url", ref senderCustomIconUrl);
			DatabaseTools.UpdateData(data, "lord_title", ref senderLordTitle);
			DatabaseTools.UpdateData(data, "vip_level", ref senderVipLevel);
			DatabaseTools.UpdateData(data, "artifact_id", ref senderArtifactID);
			DatabaseTools.UpdateData(data, "is_mod", ref isMod);
			DatabaseTools.UpdateData(data, "text", ref text);
			DatabaseTools.UpdateData(data, "language", ref language);
			DatabaseTools.UpdateData(data, "time", ref sendTime);
			traceData.Decode(data["trace"] as Hashtable);
		}
	}
}
