using UnityEngine;

/// <summary>
/// One row of the lord title table (lord_title_main): the title's name, the colour of its name
/// in chat (hex "rrggbb") and the avatar frame image put on its holder's portrait.
/// </summary>
public class LordTitleMainInfo : BaseInfo
{
    [Config(Name = "loc_name_id")]
    public string Loc_Name_Id;
    [Config(Name = "chat_color")]
    public string Chat_Color;
    [Config(Name = "avatar_frame")]
    public string AvatarFrame;

    public string LocName
    {
        get { return Utils.XLAT(Loc_Name_Id); }
    }

    public Color ChatColor
    {
        get
        {
            uint rgb;
            return uint.TryParse(Chat_Color, System.Globalization.NumberStyles.HexNumber, null, out rgb) ? Utils.GetColorFromHex(rgb) : Color.white;
        }
    }
}
