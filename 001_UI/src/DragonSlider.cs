using System;
using UnityEngine;

/// <summary>
/// The dragon's row of a march allocation: whether the dragon goes along (isSelected, toggled by a click)
/// and, for the march's use (gather, attack, attack_monster, defend), the dragon's level.
/// </summary>
public class DragonSlider : MonoBehaviour
{
    public UILabel dragonLevel;
    public UILabel dragonType;
    public GameObject checkMark;

    public event Action<bool> onDragonSelectedChanged;

    private bool _isSelected;

    public bool isSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value;
            if (checkMark != null)
            {
                checkMark.SetActive(value);
            }
        }
    }

    /// <summary>Shows the player's dragon for the march's use.</summary>
    public void Refresh(string type)
    {
        DB.DragonData dragon = PlayerData.inst.dragonData;
        if (dragonLevel != null)
        {
            dragonLevel.text = dragon == null ? string.Empty : dragon.Level.ToString();
        }
        if (dragonType != null)
        {
            dragonType.text = type;
        }
    }

    /// <summary>Back to the unselected state.</summary>
    public void Reset()
    {
        isSelected = false;
    }

    public void OnClick()
    {
        isSelected = !_isSelected;
        if (onDragonSelectedChanged != null)
        {
            onDragonSelectedChanged(_isSelected);
        }
    }
}
