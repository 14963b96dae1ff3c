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

    /// <summary>Diamonds (the Android premium currency) are sold in this build.</summary>
    public static bool IsDiamondEnabled = true;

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
