namespace DB
{
	/// <summary>
	/// A kingdom revival task's state, the number the server sends as "state".
	/// </summary>
	public enum KRTaskState
	{
		None = 0,
		Doing = 1,
		Done = 2,
		Commit = 3,
	}
}
