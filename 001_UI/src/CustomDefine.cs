/// <summary>
/// The build's channel defines. This build is the plain one: no channel SDK (U8, Hero), no ReYun,
/// no server channel.
/// </summary>
public static class CustomDefine
{
    public static bool IsU8Define()
    {
        return false;
    }

    public static bool IsHeroDefine()
    {
        return false;
    }

    public static bool IsReYunEnable()
    {
        return false;
    }

    public static bool IsCNDefine()
    {
        return false;
    }

    public static bool IsSQWanPackage()
    {
        return false;
    }

    public static string GetSeverChannel()
    {
        return string.Empty;
    }
}
