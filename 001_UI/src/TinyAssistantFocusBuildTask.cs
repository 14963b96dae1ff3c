/*
 * Builds the hint target for a building focus step. LinkHudType picks one of three class names
 * from the step data, and GetLinkHudData switches on that same name, so the object it creates
 * matches the name LinkHubClassName reports.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class TinyAssistantFocusBuildTask : TinyAssistantTask {

    private static Dictionary<string, int> dtt;

    protected override LPBase GetLinkHudData()
    {
        LPBase data = null;
        switch (LinkHudType)
        {
            case "LPFocusBuilding":
                data = new LPFocusBuilding()
                {
                    buildingType = Data.Param1,
                    titleId = Data.Param2
                };
                break;
            case "LPFocusConstantBuilding":
                data = new LPFocusConstantBuilding()
                {
                    buildingType = Data.Param1,
                    titleId = Data.Param2
                };
                break;
            case "LPFocusSpecificBuilding":
                data = new LPFocusSpecificBuilding() {
                    id = Data.ExtraData, 
                    titleId = Data.Param2
                };
                break;
        }
     
        return data;
    }

    protected override string LinkHubClassName()
    {
        return LinkHudType;
    }

    public string LinkHudType
    {
        get {
            string result = "LPFocusBuilding";
            if (IsConstBuilding(Data.Param1))
            {
                result = "LPFocusConstantBuilding";
            }

            // This runs after the constant-building test, so a positive ExtraData wins. For
            // example, Param1 "valut" with ExtraData 5 yields LPFocusSpecificBuilding, which takes
            // ExtraData as its id and ignores Param1.
            if (Data.ExtraData > 0)
            {
                result = "LPFocusSpecificBuilding";
            }

            return result;
        }
    }

    /// <summary>
    /// True only for the listed type strings. The match is exact and case-sensitive, so null or
    /// unlisted values return false.
    /// </summary>
    private bool IsConstBuilding(string type)
    {
        bool result = false;
        switch (type)
        {
            case "timer_chest":
            case "valut":
            case "black_market":
            case "dragon_knight_cave":
            case "dragon_lair":
            case "reception":
            case "PARADEGROUND":
            case "hero_parliament":
            case "knights_hall":
                result = true;
                break;
        }

        return result;
    }
}
