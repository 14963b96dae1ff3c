/*
 * Drives a top-right entrance button for a holiday carnival activity. Init hooks a once-per-second
 * tick and two manager events, and Dispose must be called to remove them. On each tick, UpdateUI
 * shows the root and a themed effect while the activity exists, the stronghold is high enough and
 * the show time is valid; otherwise it hides the root and destroys the effect. Two red dots follow
 * the manager events, and a click clears the purchase dot and opens the carnival dialog.
 */
using System;
using UnityEngine;

[HUDDetail("HolidayCarnivalHUD", "Prefab/UI/Huds/PublicHudEntrance/HolidayCarnivalHUD", ENUM_HUDAnchor.E_TOPRIGHT_SENCOND)]
public class HolidayCarnivalHUD : MonoBehaviour, SimpleContainer.IElement
{
    public GameObject rootNode;
    public UILabel remainTime;
    public string anniversaryTheme;

    private GameObject _vfxObj;
    private const string VFX_PATH = "Prefab/Anniversary/";
    public GameObject redDot;
    public GameObject _moreCurrencyRedDot;
    private string _vfxName = string.Empty;
    private bool _sufficientBuyfinalVisible;
    public bool setStatus = true;
    /// <summary>
    /// Latest visibility reported for each currency id; the purchase red dot is shown while any
    /// stored entry is true.
    /// </summary>
    private System.Collections.Generic.Dictionary<long,bool> m_redDotStatus = new System.Collections.Generic.Dictionary<long, bool>();


    public GameObject Go
    {
        get { return gameObject; }
    }

    public void Init()
    {
        Oscillator.Instance.secondEvent += OnSecondEvent;
        HolidayCarnivalManager.Instance.Tell_OnCurrencySufficient += OnCouldBuyRedDot;
        HolidayCarnivalManager.Instance.Tell_OnMoreSpecialCurrency += this.OnMoreCurrencyRedDot;
        rootNode.SetActive(false);
        NGUITools.SetActive(_moreCurrencyRedDot, false);
        NGUITools.SetActive(redDot, false);
    }

    public void Dispose()
    {
        Oscillator.Instance.secondEvent -= OnSecondEvent;
        HolidayCarnivalManager.Instance.Tell_OnCurrencySufficient -= OnCouldBuyRedDot;
        HolidayCarnivalManager.Instance.Tell_OnMoreSpecialCurrency -= this.OnMoreCurrencyRedDot;
    }

    public bool Visible
    {
        get { return rootNode.activeInHierarchy; }
    }

    void OnSecondEvent(int time)
    {
        // Unity's bool test on gameObject is false once the object is destroyed, so a tick that
        // arrives before Dispose skips the update.
        if (gameObject)
        {
            UpdateUI();
        }
    }

    void OnCouldBuyRedDot(long currencyId_, bool visible_, Type excludeUi)
    {
        // Events that name this HUD's own type as excludeUi leave its red dot unchanged.
        if (excludeUi != null && this.GetType() == excludeUi)
            return;
        if (!m_redDotStatus.ContainsKey(currencyId_))
        {
            m_redDotStatus.Add(currencyId_,visible_);
        }
        else
        {
            m_redDotStatus[currencyId_] = visible_;
        }
        // Rebuilt as an OR over all entries: with A true and B false the dot stays on, and only
        // when every entry is false does it turn off.
        _sufficientBuyfinalVisible = false;
        foreach (var item in m_redDotStatus)
        {
            _sufficientBuyfinalVisible |= item.Value;
        }
        NGUITools.SetActive(redDot, _sufficientBuyfinalVisible);
    }

    private void OnMoreCurrencyRedDot(bool visible_)
    {
        NGUITools.SetActive(_moreCurrencyRedDot, visible_);
    }


    void UpdateUI()
    {
        // With setStatus false, ticks leave the HUD frozen in whatever state it last had.
        if (setStatus == false)
            return;

        if (ShouldShowHUD())
        {
            CheckShowTime();
            NGUITools.SetActive(rootNode, true);
            // SetVFX reloads only when the name changes, so calling it every second does not
            // respawn the effect.
            SetVFX(GetThemeName());

            if (remainTime != null && HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo != null)
            {
                remainTime.text = HolidayCarnivalManager.Instance.GetShowTime();
            }
        }
        else
        {
            if (rootNode.activeInHierarchy)
            {
                NGUITools.SetActive(rootNode, false);
            }
            DeleteVFX();
        }
    }

    private void CheckShowTime()
    {
        if (remainTime != null)
        {
            // Toggles the label's parent container, so any sibling decoration hides together with
            // the time text.
            NGUITools.SetActive(remainTime.transform.parent.gameObject, HolidayCarnivalManager.Instance.CheckShowTime());
        }
    }
    bool ShouldShowHUD()
    {
        if (HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo == null)
        {
            return false;
        }
        int level = CityManager.inst.GetHighestBuildingLevelFor("stronghold");
        if (level < HolidayCarnivalManager.Instance.HolidayCarnivalActivityInfo.M_stringHoldLvl)
        {
            return false;
        }
        if (!HolidayCarnivalManager.Instance.CheckShowTime())
        {
            return false;
        }
        return true;
    }

    string GetThemeName()
    {
        string themeName = string.Empty;
        // Any other theme gives an empty name.
        switch (anniversaryTheme)
        {
            case "anniversary_iap":
                themeName = "icon_first_countdown";
                break;

            case "anniversary_tournament":
                themeName = "icon_first_year";
                break;
        }
        return themeName;
    }

    void SetVFX(string vfxUsedName)
    {
        if (_vfxName != vfxUsedName)
        {
            DeleteVFX();
            _vfxName = vfxUsedName;
            _vfxObj = AssetManager.Instance.HandyLoad(VFX_PATH + _vfxName, typeof(GameObject)) as GameObject;
            if (_vfxObj != null)
            {
                // The loaded prefab reference is replaced by its instance, parented under rootNode
                // so it hides and shows with the entrance.
                _vfxObj = Instantiate(_vfxObj);
                _vfxObj.transform.parent = rootNode.transform;
                _vfxObj.transform.localPosition = Vector3.zero;
                _vfxObj.transform.localScale = Vector3.one;
            }
        }
    }
    void DeleteVFX()
    {
        // Resetting the name makes the next SetVFX call load the effect again.
        _vfxName = string.Empty;
        if (_vfxObj != null)
        {
            GameObject.Destroy(_vfxObj);
            _vfxObj = null;
        }
    }

    public void OnEntranceClicked()
    {
        if (_sufficientBuyfinalVisible)
        {
            // Only the shown dot and flag are cleared; m_redDotStatus keeps its entries, so the
            // next currency event recomputes from them and can show the dot again.
            _sufficientBuyfinalVisible = false;
            NGUITools.SetActive(redDot, _sufficientBuyfinalVisible);
        }
        UI.UIManager.inst.OpenDlg("HolidayCarnivalDlg", null, true, true, true);
    }
}
