using System.Collections;
using DB;

namespace Chat
{
	/// <summary>
	/// One chat message as the chat push carries it: who sent it, when, and its text.
	/// </summary>
	public class ChatMessage
	{
		public long senderUid;
		public string senderName = string.Empty;
		public string text = string.Empty;
		public long sendTime;

		public void Decode(object orgData)
		{
			Hashtable data = orgData as Hashtable;
			if (data == null)
				return;
			DatabaseTools.UpdateData(data, "uid", ref senderUid);
			DatabaseTools.UpdateData(data, "name", ref senderName);
			DatabaseTools.UpdateData(data, "text", ref text);
			DatabaseTools.UpdateData(data, "time", ref sendTime);
		}
	}
}
