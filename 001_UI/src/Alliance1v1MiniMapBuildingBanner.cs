/*
 * Shows one building's owner colour and score rate on the minimap, redrawing every second from the
 * map manager's cached tile data. SetData stores the building, subscribes to the oscillator's
 * second tick and draws at once. ClearData unsubscribes; until it is called the banner keeps
 * redrawing.
 */
using DB;
using UnityEngine;

public class Alliance1v1MiniMapBuildingBanner : MonoBehaviour
{
    [SerializeField] private GameObject _buildingState;
    [SerializeField] private UILabel _labelState;

    private Alliance1v1BuildingsInfo _buildingInfo;

    public void SetData(Alliance1v1BuildingsInfo buildingInfo)
    {
        _buildingInfo = buildingInfo;

        // Removing the handler before adding it keeps a single subscription even when SetData is
        // called again for a reused banner.
        RemoveEventHandler();
        AddEventHandler();

        UpdateUI();

    }

    public void ClearData()
    {
        RemoveEventHandler();
    }

    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }
    private void RemoveEventHandler()
    {
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }
    private void OnSecond(int time)
    {
        UpdateUI();
    }
    private void UpdateUI()
    {
        // Before the first SetData there is nothing to look up, so ticks do nothing.
        if (_buildingInfo == null)
            return;

        TileData data = Alliance1v1MapManager.Instance.GetBuildingCache(_buildingInfo.internalId);
        if (data != null)
        {
            long allianceid = data.TileAllianceID;
            // An alliance id of zero or below means nobody holds the building, so it is drawn grey
            // and the label is emptied.
            if (allianceid <= 0)
            {
                GreyUtility.Grey(_buildingState, false);
                _labelState.text = string.Empty;
            }
            else
            {
                // Held buildings are tinted blue or red depending on whether the holding alliance
                // counts as blue in the 1v1 activity data.
                if (ActivityManager.Instance.alliance1v1Data.IsAllianceBlue(allianceid))
                {
                    GreyUtility.Custom(_buildingState, ColorConstant.Blue, false);
                }
                else
                {
                    GreyUtility.Custom(_buildingState, ColorConstant.Red, false);
                }
                long scoreSpeed = Alliance1v1MapManager.Instance.GetBuildingScoreSpeed(data, false);
                _labelState.text = Utils.XLAT("building_alliance_fight_occupy_points", "0", scoreSpeed.ToString());
            }
        }
        else
        {
            // With no cached tile the label is cleared, but the building keeps whatever tint it
            // was last given.
            _labelState.text = string.Empty;
        }
    }
}
