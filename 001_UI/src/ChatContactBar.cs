/*
 * Shows one private-chat contact in a list. Setup looks up the contact's user record by uid and
 * fills in the name, portrait with lord title, unread count, online state and mute icon. The
 * property setters write straight to the widgets, so assigning a property updates the display
 * immediately. UpdateOnlineStatus recomputes the online state from a list of channel ids, and a
 * click reports the uid through onBarClick.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;
using NGUI.Meteor.Template;
using System;

public class ChatContactBar : MonoBehaviour
{
    [Serializable]
    protected class Panel
    {
        public Transform unreadMsgContainer;
        public UILabel unreadMsgCount;
        public UISprite onlineState;
        public Color onlineColor;
        public Color offlineColor;
        public UITexture playerIcon;
        public UILabel playerName;
        public UISprite muteIcon;
    }

    public long uid { get; private set; }

    [SerializeField] private Panel panel = null;
    private DB.UserData userData;
    private bool _isOnline;
    private int _unreadMsg;
    /// <summary>
    /// The setter stores the flag and recolours the status sprite with onlineColor or offlineColor.
    /// </summary>
    public bool isOnline
    {
        get { return _isOnline; }
        set
        {
            _isOnline = value;
            if (_isOnline)
            {
                panel.onlineState.color = panel.onlineColor;
            }
            else
            {
                panel.onlineState.color = panel.offlineColor;
            }
        }
    }

    public string userName
    {
        set { panel.playerName.text = value; }
    }

    public int unreadMsg
    {
        get { return _unreadMsg; }
        set
        {
            // The badge is hidden at zero, but the count text is still written.
            panel.unreadMsgContainer.gameObject.SetActive(value != 0);
            panel.unreadMsgCount.text = value.ToString();
            _unreadMsg = value;
        }
    }

    public void Setup(long inUid, bool onlineStatus)
    {
        uid = inUid;
        userData = DBManager.inst.DB_User.Get(uid);
        // When no user record is found, only uid changes and the widgets keep whatever they showed
        // before.
        if (userData != null)
        {
            userName = userData.userName_Kingdom_Alliance_Name;
            isOnline = onlineStatus;
            unreadMsg = 0;
            CustomIconLoader.Instance.requestCustomIcon(panel.playerIcon, userData.PortraitIconPath, userData.Icon);
            LordTitlePayload.Instance.ApplyUserAvator(panel.playerIcon, userData.LordTitle, (int)LordTitleSource.PrivateChat);
            // The unread count is looked up by the user's channel id, not by uid.
            unreadMsg = GameEngine.Instance.ChatManager.GetChannelUnreadCount(userData.channelId);
            isMute = userData.IsShutUp;
        }
    }

    public Action<long> onBarClick;
    public void OnBarClick()
    {
        if (onBarClick != null)
        {
            onBarClick(uid);
        }
    }

    public void UpdateOnlineStatus(List<long> onlineStatus)
    {
        // The list is matched against the user's channelId. The call does nothing until Setup has
        // found a user record.
        if (userData != null) isOnline = onlineStatus.Contains(userData.channelId);
    }

    /// <summary>
    /// Write-only: the value only shows or hides the mute icon and is not stored.
    /// </summary>
    public bool isMute
    {
        set { panel.muteIcon.gameObject.SetActive(value); }
    }
}
