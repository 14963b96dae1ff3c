using UnityEngine;

/// <summary>
/// The Hero channel's login and role reports. This build is not that channel
/// (CustomDefine.IsHeroDefine false), so no user info comes in.
/// </summary>
public class HeroWrapper
{
    public class HeroUserInfo
    {
        public string heroUserId;
        public string token;
    }

    public class HeroRoleInfo
    {
    }

    private static HeroWrapper _instance;

    public static HeroWrapper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HeroWrapper();
            }
            return _instance;
        }
    }

    public HeroUserInfo UserInfo;
    public bool IsNewUser;

    public bool IsUserInfoValid
    {
        get { return UserInfo != null && !string.IsNullOrEmpty(UserInfo.heroUserId); }
    }

    public int GetChannelId()
    {
        return 0;
    }

    public void CreateNewRole(HeroRoleInfo role)
    {
        Debug.Log("hero channel: new role");
    }

    public void EnterGame(HeroRoleInfo role)
    {
        Debug.Log("hero channel: enter game");
    }
}
