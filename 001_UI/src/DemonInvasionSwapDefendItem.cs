/*
 * Shows one incoming request to move the player's troops into a target fortress, with refuse and
 * accept buttons that answer the requester through "invasion:replyRequestDefense". The item starts
 * hidden and is revealed with SetVisible after SetData. SwapDefenderRequest carries the requester
 * id, name and target fortress id.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class SwapDefenderRequest
{
    public long UserId;

    public string UserName;

    public long TargetFortressId;
}

public class DemonInvasionSwapDefendItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelDescription;

    private long _uid;
    private long _targetFortressId;

    void Awake()
    {
        SetVisible(false);
    }

    public void SetData(long uid, string userName, long targetFortressId)
    {
        _uid = uid;
        _targetFortressId = targetFortressId;
        _labelDescription.text = I2.Loc.ScriptLocalization.GetWithPara("march_demon_invade_garrison_change_request", new Dictionary<string, string>()
        {
            { "0", userName},
            { "1", _targetFortressId.ToString()}
        });
    }

    public void OnButtonRefuseClicked()
    {
        var param = new Hashtable()
        {
            {"requester", _uid },
            {"action", "rejection" }
        };

        // Refusing needs no checks and hides the item at once.
        RequestManager.inst.SendLoader("invasion:replyRequestDefense", param);
        SetVisible(false);
    }

    /// <summary>
    /// True when the player is already inside the target fortress or their troop is already heading
    /// there.
    /// </summary>
    bool AlreadyOnTheWay
    {
        get
        {
            bool flag = false;
            
            // 1.检测是否已经在城内
            var allEntities = DemonInvasionManager.Instance.GetAllUserInFortress(_targetFortressId);
            if(allEntities != null && allEntities.ContainsKey(PlayerData.inst.uid))
            {
                flag = true;
            }
            else
            {
                // 2.检测是否已经正在移动
                var fortressData = DemonInvasionManager.Instance.GetMyTroop();
                if(fortressData != null && fortressData.toFortressID == _targetFortressId)
                {
                    flag = true;
                }
            }
            return flag;
        }
    }

    public void OnButtonAcceptClicked()
    {
        // Accept is sent only if the player is already set or the target fortress exists;
        // otherwise nothing is sent and the item stays visible.
        bool operationSuccess = false;
        if (AlreadyOnTheWay)
        {
            UIManager.inst.toast.Show(I2.Loc.ScriptLocalization.Get("toast_demon_invade_garrison_no_change"), null);
            operationSuccess = true;
        }
        else
        {
            // When the fortress is found its circle menu opens so the player can move there; the
            // reply is sent right after opening it, not after a move.
            var fortress = DemonInvasionSystem.Instance.GetFortreesById(_targetFortressId);
            if(fortress != null)
            {
                fortress.ShowCirtcleMenu();
                operationSuccess = true;
            }            
        }

        if (operationSuccess)
        {
            var param = new Hashtable()
            {
                { "requester", _uid},
                { "action", "accept"}
            };

            RequestManager.inst.SendLoader("invasion:replyRequestDefense", param);
            SetVisible(false);
        }
    }

    public void SetVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }
}
