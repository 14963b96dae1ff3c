/// <summary>
/// The U8 channel's login; UserData stays null until that channel logs a user in, which this build
/// (CustomDefine.IsU8Define false) never does.
/// </summary>
public class U8Warpper
{
    public class U8UserData
    {
        public string userID;
    }

    private static U8Warpper _instance;

    public static U8Warpper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new U8Warpper();
            }
            return _instance;
        }
    }

    public U8UserData UserData;
}
