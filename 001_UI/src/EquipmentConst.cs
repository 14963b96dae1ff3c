/*
 * Maps each item quality from 0 to 7 to a display colour in two parallel tables. One holds a Color
 * built from a hex value, the other the same value as a six-digit hex string. Both hold the same
 * eight keys with matching values, so a change to one must also go into the other.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colour of each item quality (0 common to 7), as a colour and as NGUI hex markup.
/// </summary>
public static class EquipmentConst
{
    public static readonly Dictionary<int, Color> QULITY_COLOR_MAP = new Dictionary<int, Color>()
    {
        { 0, Utils.GetColorFromHex(0xE8E8E8) },
        { 1, Utils.GetColorFromHex(0x59D429) },
        { 2, Utils.GetColorFromHex(0x5BB1FB) },
        { 3, Utils.GetColorFromHex(0xBD72FF) },
        { 4, Utils.GetColorFromHex(0xFF8413) },
        { 5, Utils.GetColorFromHex(0xFFD14D) },
        { 6, Utils.GetColorFromHex(0x8A0009) },
        { 7, Utils.GetColorFromHex(0xFF522B) },
    };

    public static readonly Dictionary<int, string> QULITY_HEX_COLOR_MAP = new Dictionary<int, string>()
    {
        { 0, "e8e8e8" },
        { 1, "59d429" },
        { 2, "5bb1fb" },
        { 3, "bd72ff" },
        { 4, "ff8413" },
        { 5, "ffd14d" },
        { 6, "8a0009" },
        { 7, "ff522b" },
    };
}
