using System;
using System.Collections;
using DB;

namespace Chat
{
	/// <summary>
	/// What a chat message links to (the message's "trace": {type, speaker, ...}): nothing (plain
	/// text), a shared report, a forged item, a rally, a bookmark (k, x, y)... A type this client
	/// does not know is NoDefined; a loud-speaker message has speaker set.
	/// </summary>
	public class ChatTraceData
	{
		public enum TraceType
		{
			Empty,
			NoDefined,
			WarReport_Attack,
			WarReport_BeAttack,
			WarReport_Rally,
			WarReport_BeRally,
			WarReport_Scout,
			MagicReport_Attack,
			MagicReport_BeAttack,
			Forge,
			ForgeDK,
			Rally,
			CasinoCard,
			Bookmark,
			EquimentEnhance,
			EquimentEnhanceDK,
			AllianceSacrifice_Start,
		}

		public TraceType type = TraceType.Empty;
		public bool isSpeaker;
		/// <summary>The trace's own values (the bookmark's k/x/y, the report's id...).</summary>
		public Hashtable param = new Hashtable();

		public void Decode(Hashtable data)
		{
			type = TraceType.Empty;
			isSpeaker = false;
			param = data ?? new Hashtable();
			if (data == null)
				return;
			DatabaseTools.UpdateData(data, "speaker", ref isSpeaker);
			string typeName = string.Empty;
			DatabaseTools.UpdateData(data, "type", ref typeName);
			if (!string.IsNullOrEmpty(typeName))
			{
				TraceType parsed;
				type = Enum.TryParse(typeName, out parsed) && Enum.IsDefined(typeof(TraceType), parsed) ? parsed : TraceType.NoDefined;
			}
		}
	}
}
