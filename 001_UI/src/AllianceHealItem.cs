using System;
using UnityEngine;

/// <summary>
/// A row of the hospital: one kind of wounded troops (its unit id), how many lie there (MaxCount)
/// and how many are picked to heal (CurrenCount); a change of the pick is reported by
/// OnValueChanged. While troops are healing the pick can't change.
/// </summary>
public class AllianceHealItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel countLabel;

    public event Action<AllianceHealItem> OnValueChanged;

    private string _unitId;
    private int _currentCount;
    private bool _underHealing;

    public int MaxCount { get; private set; }

    public Unit_StatisticsInfo UnitInfo
    {
        get { return ConfigManager.inst.DB_Unit_Statistics.GetData(_unitId); }
    }

    public int CurrenCount
    {
        get { return _currentCount; }
        set
        {
            if (_underHealing)
                return;
            _currentCount = Mathf.Clamp(value, 0, MaxCount);
            UpdateCountLabel();
            if (OnValueChanged != null)
                OnValueChanged(this);
        }
    }

    public string GetUnitId()
    {
        return _unitId;
    }

    public void SetData(string unitId, int healingCount, int totalCount, bool underHealing)
    {
        _unitId = unitId;
        MaxCount = totalCount;
        _currentCount = healingCount;
        _underHealing = underHealing;
        Unit_StatisticsInfo info = UnitInfo;
        nameLabel.text = info != null ? Utils.XLAT(info.Troop_Name_LOC_ID) : unitId;
        UpdateCountLabel();
    }

    private void UpdateCountLabel()
    {
        countLabel.text = _currentCount + "/" + MaxCount;
    }
}
