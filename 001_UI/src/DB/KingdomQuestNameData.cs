namespace DB
{
	/// <summary>
	/// The name block of a kingdom quest ranking or log row (a player's or an alliance's).
	/// </summary>
	public class KingdomQuestNameData
	{
		public string name;
		public string icon;
		public long lordTitle;
		public long portrait;
		public string acronym;
		public long symbolCode;

		/// <summary>A player's name with its alliance tag in front, when it has one.</summary>
		public string Name
		{
			get { return string.IsNullOrEmpty(acronym) ? name : "(" + acronym + ")" + name; }
		}

		public string PortraitIconPath
		{
			get { return UserData.GetPortraitIconPath(portrait); }
		}
	}
}
