/*
 * Registers the player rows with the shared table base, keyed by "uid".
 */
namespace DB
{
	public class UserDB : DataTable<UserData>
	{
		public UserDB() : base("uid", (data, row) => data.Decode(row))
		{
		}
	}
}
