/*
 * Renders one chat message in a row that holds two parallel layouts: one for messages the local
 * player sent and one for everyone else's. SetInfo stores the message in _sendMessage and runs
 * SetName, SetMessage, FormatTime and DrawIcon; most of these write both layouts, and SetInfo then
 * activates only the one matching the sender uid. Every later handler reads _sendMessage, and
 * Reset undoes the translate-end subscription that SetInfo adds. While the bar is enabled, the
 * Oscillator second event re-runs FormatTime so the relative time stays current. Clicks go through
 * OnBarClick, OnPortaitClick and OnTranslateClick, which open a popup, dispatch the message's
 * trace data or switch between original and translated text, then notify the owner through the
 * public Action fields.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;
using NGUI.Meteor.Template;
using Chat;
using I2.Loc;

public class ChatBar : MonoBehaviour
{
    /// <summary>
    /// Widget references assigned in the inspector. Fields prefixed Other_ belong to the layout for
    /// other senders and Sender_ to the local player's layout; most setters in this class write
    /// both pairs together, so whichever layout SetInfo activates is already filled.
    /// </summary>
    [Serializable]
    protected class Panel
    {
        public Transform OthersContainer;
        public UILabel calcText;
        public UILabel Other_userName;
        public UITexture Other_userIcon;
        public UILabel Other_time;
        public UILabel Other_VIP_Level;
        public UITexture Other_Artifact;
        public UILabel Other_msg;
        public UITable Other_Title_Table;
        public Transform Other_tail_icon_container;
        public UISprite Other_tail_icon;
        public UILabel Other_tail_icon_text;
        public UISprite Other_front_icon;
        public UISprite Other_background;
        public GameObject Other_Mute_Admin_Tip;
        public UISprite Other_portraitBG;
        public UIButton BT_translate;
        public UILabel BT_translate_text;
        public Transform SenderContainer;
        public UILabel Sender_userName;
        public UITexture Sender_userIcon;
        public GameObject Sender_Mute_Admin_Tip;
        public UISprite Sender_protraitBG;
        public UILabel Sender_time;
        public UILabel Sender_VIP_Level;
        public UITexture Sender_Artifact;
        public UILabel Sender_msg;
        public UITable Sender_Title_Table;
        public Transform Sender_tail_icon_container;
        public UISprite Sender_tail_icon;
        public UILabel Sender_tail_icon_text;
        public UISprite Sender_front_icon;
        public UISprite Sender_background;
        /// <summary>
        /// SenderBackgroundColor and OtherBackgroundColoer are used for speaker and plain messages.
        /// SystemBackgroundColor replaces them for moderator plain messages, NoDefined messages and
        /// every other trace message.
        /// </summary>
        public Color SenderBackgroundColor;
        public Color OtherBackgroundColoer;
        public Color SystemBackgroundColor;
        public Transform Sender_translateContainer;
    }

    /// <summary>
    /// Passed to UILabelPostProcess.ProcessCoordinate each time a message label's text is set or
    /// swapped.
    /// </summary>
    public GameObject coordinateTemple;
    /// <summary>
    /// Assigned by the owner and handed back through onTranslateEnd, so the owner can tell which
    /// bar raised the event.
    /// </summary>
    public int index;
    /// <summary>
    /// Null until the first SetInfo. OnPortaitClick, OnBarClick and Reset check for null; the other
    /// handlers assume SetInfo has already run.
    /// </summary>
    private Chat.ChatMessage _sendMessage;
    private long _sendTime;
    private bool _isTranslated;
    [SerializeField] private Panel panel;
    /// <summary>
    /// The getter reads the message's showTranslated flag. The setter ignores the assigned value
    /// and only rebuilds the translate button caption from that flag, so showTranslated must be
    /// changed first. When the flag is set, the caption names the source language via the
    /// "translated_lang_" + language key; otherwise it reads as original.
    /// </summary>
    private bool isTranslated
    {
        get { return _sendMessage.showTranslated; }
        set
        {
            if (_sendMessage.showTranslated)
            {
                panel.BT_translate_text.alignment = NGUIText.Alignment.Left;
                panel.BT_translate_text.text = ScriptLocalization.GetWithMultyContents("chat_original_lang_description", true, new[]
                {
                    Utils.XLAT("translated_lang_" + _sendMessage.language)
                });
            }
            else
            {
                panel.BT_translate_text.alignment = NGUIText.Alignment.Left;
                panel.BT_translate_text.text = Utils.XLAT("language_status_original");
            }
        }
    }
    private string _displayingIconSymbol = string.Empty;

    /// <summary>
    /// 老版本接收新消息数据
    /// </summary>
    /// <param name="message"></param>
    public void SetInfo(Chat.ChatMessage message)
    {
        // Must be assigned before the calls below, because SetMessage ends by reading
        // _sendMessage.showTranslated and DrawIcon reads only _sendMessage.
        _sendMessage = message;

        SetName(message);
        // FormatTime reads _sendTime, so it has to be set before FormatTime runs.
        _sendTime = message.sendTime;
        SetMessage(message);
        FormatTime();
        // The two conditions are complementary, so exactly one container ends up active.
        panel.SenderContainer.gameObject.SetActive(message.senderUid == PlayerData.inst.uid);
        panel.OthersContainer.gameObject.SetActive(message.senderUid != PlayerData.inst.uid);
        DrawIcon();
        // Reset is the only place in this class that removes this handler, and it removes it from
        // whatever message _sendMessage holds at that moment.
        _sendMessage.onTranslateEnd += OnTranslateEnd;
    }

    /// <summary>
    /// Sets the portrait and post-processes the message label. A moderator's plain-text message
    /// (isMod with trace type Empty) puts the fixed moderator portrait on both layouts and hides
    /// the portrait backgrounds. Any other message loads the sender's icon, using the custom URL
    /// when there is one, into only the texture of the layout being shown and applies a lord title.
    /// In both branches, emoji and coordinate processing runs only for plain-text messages and only
    /// on the label of the visible layout.
    /// </summary>
    public void DrawIcon()
    {
        // Both mute/admin tips are switched off for every message; nothing in this class turns
        // them on.
        panel.Other_Mute_Admin_Tip.gameObject.SetActive(false);
        panel.Sender_Mute_Admin_Tip.gameObject.SetActive(false);

        if (_sendMessage.isMod && _sendMessage.traceData.type == ChatTraceData.TraceType.Empty)
        {
            BuilderFactory.Instance.HandyBuild(panel.Sender_userIcon, "Texture/Hero/Portrait_Icon/head_Mod", null);
            BuilderFactory.Instance.HandyBuild(panel.Other_userIcon, "Texture/Hero/Portrait_Icon/head_Mod", null);
            LordTitlePayload.Instance.ApplyUserAvator(panel.Sender_userIcon, 0, (int)LordTitleSource.PrivateChat);
            LordTitlePayload.Instance.ApplyUserAvator(panel.Other_userIcon, 0, (int)LordTitleSource.PrivateChat);

            NGUITools.SetActive(panel.Other_portraitBG.gameObject, false);
            NGUITools.SetActive(panel.Sender_protraitBG.gameObject, false);

            ChatMessage message = _sendMessage;
            if (message.senderUid == PlayerData.inst.uid)
            {
                if (ShouldProcessLabel(message))
                {
                    EmojiManager.Instance.ProcessEmojiLabel(panel.Sender_msg, false, false);
                    UILabelPostProcess.ProcessCoordinate(panel.Sender_msg, coordinateTemple);
                }
            }
            else
            {
                if (ShouldProcessLabel(message))
                {
                    EmojiManager.Instance.ProcessEmojiLabel(panel.Other_msg, false, false);
                    UILabelPostProcess.ProcessCoordinate(panel.Other_msg, coordinateTemple);
                }
            }
        }
        else
        {
            NGUITools.SetActive(panel.Other_portraitBG.gameObject, true);
            NGUITools.SetActive(panel.Sender_protraitBG.gameObject, true);

            ChatMessage message = _sendMessage;
            if (message.senderUid == PlayerData.inst.uid)
            {
                CustomIconLoader.Instance.requestCustomIcon(panel.Sender_userIcon, DB.UserData.GetPortraitIconPath(message.senderIcon), message.senderCustomIconUrl);
                // For the local player's own messages, the title comes from the player's current
                // data rather than from the senderLordTitle carried by the message.
                LordTitlePayload.Instance.ApplyUserAvator(panel.Sender_userIcon, PlayerData.inst.userData.LordTitle, (int)LordTitleSource.GroupChat);
                if (ShouldProcessLabel(message))
                {
                    EmojiManager.Instance.ProcessEmojiLabel(panel.Sender_msg, false, false);
                    UILabelPostProcess.ProcessCoordinate(panel.Sender_msg, coordinateTemple);
                }
            }
            else
            {
                CustomIconLoader.Instance.requestCustomIcon(panel.Other_userIcon, DB.UserData.GetPortraitIconPath(message.senderIcon), message.senderCustomIconUrl);
                LordTitlePayload.Instance.ApplyUserAvator(panel.Other_userIcon, message.senderLordTitle, (int)LordTitleSource.GroupChat);
                if (ShouldProcessLabel(message))
                {
                    EmojiManager.Instance.ProcessEmojiLabel(panel.Other_msg, false, false);
                    UILabelPostProcess.ProcessCoordinate(panel.Other_msg, coordinateTemple);
                }
            }
        }
    }
    /// <summary>
    /// 重置消息
    /// </summary>
    public void Reset()
    {
        // Clears per-message state before the bar is reused for another message.
        _displayingIconSymbol = string.Empty;

        // Reset can run before any SetInfo, when there is no message to unsubscribe from.
        if (_sendMessage != null)
        {
            _sendMessage.onTranslateEnd -= OnTranslateEnd;
        }

        // DestroyImmediate removes the child at once, so the children are walked from the last
        // index down to 0.
        for (int i = panel.Sender_msg.transform.childCount - 1; i >= 0; --i)
        {
            DestroyImmediate(panel.Sender_msg.transform.GetChild(i).gameObject);
        }

        for (int i = panel.Other_msg.transform.childCount - 1; i >= 0; --i)
        {
            DestroyImmediate(panel.Other_msg.transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 格式化时间
    /// </summary>
    public void FormatTime()
    {
        // The timestamp difference is divided by 60, and the constants below treat the result as
        // whole minutes. It is then split into 30-day months, days, hours and minutes. For
        // example, 50000 gives 1 month (43200), which leaves 6800; that gives 4 days (5760), which
        // leaves 1040; that gives 17 hours (1020) and 20 minutes. The month count is never
        // displayed. A send time later than server time makes the difference negative, every "> 0"
        // test fails, and the "less than a minute" text is shown.
        long diff = (NetServerTime.inst.ServerTimestamp - _sendTime) / 60;
        long days, hours, mins, months;
        const int constMonth = 60 * 24 * 30;
        const int constDay = 60 * 24;
        const int constHour = 60;
        bool flag;
        bool flagd;
        bool flagh;
        bool flagm;
        // Of these flags, only flagm decides the output. Through the chained assignments it ends
        // true when any of months, days, hours or minutes is positive.
        flag = flagd = flagh = flagm = false;

        months = diff / constMonth;
        diff -= months * constMonth;
        flag |= flagd = flagd | (flagh = flagh | (flagm = flagm | (months > 0)));

        days = diff / constDay;
        diff -= days * constDay;
        flagd |= flagh = flagh | (flagm = flagm | (days > 0));

        hours = diff / constHour;
        diff -= hours * constHour;
        flagh |= flagm = flagm | (hours > 0);

        mins = diff;
        flagm |= (mins > 0);

        string str;
        if (!flagm)
        {
            str = Utils.XLAT("chat_time_less_than_min");
            panel.Other_time.text = panel.Sender_time.text = str;
        }
        else
        {
            var pairs = new Dictionary<string, string>();
            // A unit that is zero maps to an empty string, so the localized template leaves it
            // out. For example, exactly 2 hours fills only "h".
            pairs.Add("d", (days > 0) ? (days.ToString() + Utils.XLAT("chat_time_day")) : string.Empty);
            pairs.Add("h", (hours > 0) ? (hours.ToString() + Utils.XLAT("chat_time_hour")) : string.Empty);
            pairs.Add("m", (mins > 0) ? (mins.ToString() + Utils.XLAT("chat_time_min")) : string.Empty);
            str = ScriptLocalization.GetWithPara("chat_time_display", pairs, true);
            panel.Other_time.text = panel.Sender_time.text = str;
        }

    }
    /// <summary>
    /// 显示用户名以及VIP等级
    /// </summary>
    /// <param name="message"></param>
    private void SetName(ChatMessage message)
    {
        // A moderator's plain-text message shows the raw senderName with no VIP label or artifact.
        // Any other message uses fullName.
        if (message.isMod && message.traceData.type == ChatTraceData.TraceType.Empty)
        {
            panel.Other_userName.text = panel.Sender_userName.text = message.senderName;
            panel.Other_VIP_Level.gameObject.SetActive(false);
            panel.Sender_VIP_Level.gameObject.SetActive(false);

            panel.Other_Artifact.gameObject.SetActive(false);
            panel.Sender_Artifact.gameObject.SetActive(false);
        }
        else
        {
            string name = message.fullName;
            LordTitleMainInfo titleInfo = ConfigManager.inst.DB_LordTitleMain.Get(message.senderLordTitle);
            if (titleInfo != null)
            {
                // Only these three title IDs prefix the name, using NGUI colour markup:
                // "[colour]title[-]name".
                if (titleInfo.ID == "lord_title_wonder_individual_score_1" ||
                    titleInfo.ID == "lord_title_wonder_individual_score_2" ||
                    titleInfo.ID == "lord_title_wonder_individual_score_3")
                {
                    name = string.Format("[{0}]{1}[-]{2}", NGUIText.EncodeColor(titleInfo.ChatColor), titleInfo.LocName, name);
                }
            }
            panel.Other_userName.text = panel.Sender_userName.text = name;
            // The VIP label is shown only for a level above 0, as "VIP" followed by the level.
            if (message.senderVipLevel > 0)
            {
                panel.Other_VIP_Level.gameObject.SetActive(true);
                panel.Sender_VIP_Level.gameObject.SetActive(true);
                panel.Other_VIP_Level.text = panel.Sender_VIP_Level.text = string.Format("VIP{0}", message.senderVipLevel);
            }
            else
            {
                panel.Other_VIP_Level.text = panel.Sender_VIP_Level.text = string.Empty;
                panel.Other_VIP_Level.gameObject.SetActive(false);
                panel.Sender_VIP_Level.gameObject.SetActive(false);
            }

            if (message.senderArtifactID > 0)
            {
                ArtifactInfo info = ConfigManager.inst.DB_Artifact.Get(message.senderArtifactID);
                panel.Other_Artifact.gameObject.SetActive(true);
                panel.Sender_Artifact.gameObject.SetActive(true);
                BuilderFactory.Instance.HandyBuild(panel.Other_Artifact, info.ImagePath, null);
                BuilderFactory.Instance.HandyBuild(panel.Sender_Artifact, info.ImagePath, null);
            }
            else
            {
                panel.Other_Artifact.gameObject.SetActive(false);
                panel.Sender_Artifact.gameObject.SetActive(false);
            }
        }
        // Reposition is requested because the VIP and artifact children may have been toggled on
        // or off above.
        panel.Other_Title_Table.repositionNow = true;
        panel.Sender_Title_Table.repositionNow = true;
    }
    /// <summary>
    /// Chooses the message text, front icon, tail link and background colour. The checks run in
    /// order: a speaker message is handled first, whatever its trace type. Then come plain text
    /// (Empty), NoDefined, which is replaced by a localized notice, and finally every other trace
    /// type, which gets a tail link chosen by the switch.
    /// </summary>
    private void SetMessage(ChatMessage message)
    {
        string text = message.text;

        // 扬声器内容
        panel.Sender_msg.alignment = NGUIText.Alignment.Left;
        panel.Other_msg.alignment = NGUIText.Alignment.Left;
        if (message.traceData.isSpeaker)
        {
            panel.Sender_msg.text = panel.Other_msg.text = text;
            panel.Other_front_icon.gameObject.SetActive(true);
            panel.Sender_front_icon.gameObject.SetActive(true);
            panel.Other_tail_icon_container.gameObject.SetActive(false);
            panel.Sender_tail_icon_container.gameObject.SetActive(false);

            panel.Other_background.color = panel.OtherBackgroundColoer;
            panel.Sender_background.color = panel.SenderBackgroundColor;
            panel.Sender_front_icon.spriteName = panel.Other_front_icon.spriteName = "icon_loud_speaker";
        }
        // 标题内容
        else if (message.traceData.type == ChatTraceData.TraceType.Empty)
        {
            panel.Sender_msg.text = panel.Other_msg.text = text;
            panel.Other_tail_icon_container.gameObject.SetActive(false);
            panel.Sender_tail_icon_container.gameObject.SetActive(false);

            panel.Other_front_icon.gameObject.SetActive(false);
            panel.Sender_front_icon.gameObject.SetActive(false);

            panel.Other_background.color = panel.OtherBackgroundColoer;
            panel.Sender_background.color = panel.SenderBackgroundColor;

            if (message.isMod)
            {
                panel.Sender_background.color = panel.SystemBackgroundColor;
                panel.Other_background.color = panel.SystemBackgroundColor;
            }
        }
        else if (message.traceData.type == ChatTraceData.TraceType.NoDefined)
        {
            panel.Sender_msg.text = panel.Other_msg.text = Utils.XLAT("old_version_cannot_do_this_description");
            panel.Other_tail_icon_container.gameObject.SetActive(false);
            panel.Sender_tail_icon_container.gameObject.SetActive(false);

            panel.Other_front_icon.gameObject.SetActive(false);
            panel.Sender_front_icon.gameObject.SetActive(false);

            panel.Other_background.color = panel.SystemBackgroundColor;
            panel.Sender_background.color = panel.SystemBackgroundColor;
        }
        else
        {
            panel.Other_background.color = panel.SystemBackgroundColor;
            panel.Sender_background.color = panel.SystemBackgroundColor;
            // Trace text gets a trailing newline. The default case below rewrites it without the
            // newline and hides the tail container for types that have no link.
            panel.Sender_msg.text = panel.Other_msg.text = string.Format("{0}\n", text);
            panel.Other_front_icon.gameObject.SetActive(true);
            panel.Sender_front_icon.gameObject.SetActive(true);
            if (!message.traceData.isSpeaker)
            {
                panel.Sender_front_icon.spriteName = panel.Other_front_icon.spriteName = "icon_horn";
            }
            else
            {
                panel.Sender_front_icon.spriteName = panel.Other_front_icon.spriteName = "icon_loud_speaker";
            }
            panel.Other_tail_icon_container.gameObject.SetActive(true);
            panel.Sender_tail_icon_container.gameObject.SetActive(true);

            // Each case sets the tail sprite and caption on both layouts. Forge and
            // EquimentEnhance share the equipment caption, and their DK variants do too.
            switch (message.traceData.type)
            {
                case ChatTraceData.TraceType.WarReport_Attack:
                case ChatTraceData.TraceType.WarReport_BeAttack:
                case ChatTraceData.TraceType.WarReport_Rally:
                case ChatTraceData.TraceType.WarReport_BeRally:
                case ChatTraceData.TraceType.WarReport_Scout:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_battle_report";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_view_battle_report");
                    break;
                case ChatTraceData.TraceType.MagicReport_Attack:
                case ChatTraceData.TraceType.MagicReport_BeAttack:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_battle_report";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_view_details");
                    break;
                case ChatTraceData.TraceType.Forge:
                case ChatTraceData.TraceType.ForgeDK:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_equipment_report";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_view_equipment_details");
                    break;
                case ChatTraceData.TraceType.Rally:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_rally_report";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_alliance_join_rally");
                    break;
                case ChatTraceData.TraceType.CasinoCard:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_share_casino";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_tavern_wheel_reward_link");
                    break;
                case ChatTraceData.TraceType.Bookmark:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_position_report";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_view_coordinates");
                    break;
                case ChatTraceData.TraceType.EquimentEnhance:
                case ChatTraceData.TraceType.EquimentEnhanceDK:
                    panel.Other_tail_icon.spriteName = panel.Sender_tail_icon.spriteName = "icon_chat_equipment_report";
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("chat_view_equipment_details");
                    break;
                case ChatTraceData.TraceType.AllianceSacrifice_Start:
                    // This case hides the tail sprites but keeps the caption text.
                    panel.Sender_tail_icon.gameObject.SetActive(false);
                    panel.Other_tail_icon.gameObject.SetActive(false);
                    panel.Other_tail_icon_text.text = panel.Sender_tail_icon_text.text = Utils.XLAT("alliance_hero_hall_participate_in_ceremony");
                    break;
                default:
                    panel.Sender_msg.text = panel.Other_msg.text = string.Format("{0}", text);
                    panel.Other_tail_icon_container.gameObject.SetActive(false);
                    panel.Sender_tail_icon_container.gameObject.SetActive(false);
                    break;
            }
        }

        // The translate button is offered only for plain-text messages.
        panel.BT_translate.gameObject.SetActive(message.traceData.type == ChatTraceData.TraceType.Empty);
        // The assigned value is ignored by the setter; this only refreshes the button caption from
        // the message's current flag.
        isTranslated = _sendMessage.showTranslated;
    }

    /// <summary>
    /// DrawIcon uses this test to limit emoji and coordinate processing to plain-text messages.
    /// </summary>
    private bool ShouldProcessLabel(ChatMessage message)
    {
        // 只对标题进行处理
        return (message.traceData.type == ChatTraceData.TraceType.Empty);
    }

    /// <summary>
    /// Forwards the click only when a message has been set and a listener is registered.
    /// </summary>
    public void OnPortaitClick()
    {
        if (_sendMessage != null)
        {
            if (onPortaitClick != null)
            {
                onPortaitClick(_sendMessage);
            }
        }
    }

    /// <summary>
    /// A plain-text message opens ClipboardPopup with its text, cached translation and both
    /// languages. A trace message from another player always runs its trace action. The local
    /// player's own trace messages run the action only for the types listed below; Forge, ForgeDK,
    /// the equipment-enhance types and NoDefined do nothing. onBarClick is raised in every case,
    /// even when _sendMessage is null.
    /// </summary>
    public void OnBarClick()
    {
        if (_sendMessage != null)
        {
            if (_sendMessage.traceData.type == ChatTraceData.TraceType.Empty)
            {
                ClipboardPopup.Parameter p = new ClipboardPopup.Parameter();
                p.uid = _sendMessage.senderUid;
                p.str = _sendMessage.chatText;
                // Reporting starts out allowed only when the sender has a non-empty custom icon
                // URL.
                p.reportAble = !string.IsNullOrEmpty(_sendMessage.senderCustomIconUrl);
                p.sourceText = _sendMessage.chatText;
                p.machineTargetText = _sendMessage.translateText;
                p.targetLanguage = Language.TranslateTarget;
                p.sourceLanguage = _sendMessage.language;
                // 自己发的消息不支持举报, 需求 2441
                if (_sendMessage.senderUid == PlayerData.inst.uid)
                {
                    p.reportAble = false;
                }
                UI.UIManager.inst.OpenPopup("ClipboardPopup", p);
            }
            else
            {
                if (_sendMessage.senderUid != PlayerData.inst.uid)
                {
                    OnFunctionClick();
                }
                else
                {
                    if (_sendMessage.traceData.type == ChatTraceData.TraceType.WarReport_Attack ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.WarReport_BeAttack ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.WarReport_Rally ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.WarReport_BeRally ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.WarReport_Scout ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.CasinoCard ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.MagicReport_Attack ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.MagicReport_BeAttack ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.Rally ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.Bookmark ||
                        _sendMessage.traceData.type == ChatTraceData.TraceType.AllianceSacrifice_Start)
                    {
                        OnFunctionClick();
                    }
                }
            }
        }
        if (onBarClick != null)
        {
            onBarClick(_sendMessage);
        }
    }

    /// <summary>
    /// Cycles through three cases, and only Other_msg is rewritten in each. If the translation is
    /// showing, the label goes back to the original text. If a translation is cached and was
    /// requested for the current target language, that translation is shown without a request.
    /// Otherwise an async translation is requested. translateType is recorded at request time,
    /// before any result arrives, so the cached case also requires translateText to be non-empty.
    /// </summary>
    public void OnTranslateClick()
    {
        if (isTranslated)
        {
            if (index == 8)
            {
                Debug.Log("Transed: " + index + ":" + isTranslated + ":" + _sendMessage.chatText + ":" + _sendMessage.translateText);
            }
            panel.Other_msg.text = _sendMessage.chatText;
            EmojiManager.Instance.ProcessEmojiLabel(panel.Other_msg, false, false);
            UILabelPostProcess.ProcessCoordinate(panel.Other_msg, coordinateTemple);
            _sendMessage.showTranslated = false;
            // The assigned value is ignored; this refreshes the caption after showTranslated has
            // changed.
            isTranslated = !isTranslated;
        }
        else if (!string.IsNullOrEmpty(_sendMessage.translateText) && _sendMessage.translateType == Language.TranslateTarget)
        {
            panel.Other_msg.text = _sendMessage.translateText;
            EmojiManager.Instance.ProcessEmojiLabel(panel.Other_msg, false, false);
            UILabelPostProcess.ProcessCoordinate(panel.Other_msg, coordinateTemple);
            _sendMessage.showTranslated = true;
            isTranslated = !isTranslated;
            if (index == 8)
            {
                Debug.Log("Already trans" + index + ":" + isTranslated + ":" + _sendMessage.chatText + ":" + _sendMessage.translateText);
            }
        }
        else
        {
            // The callback runs later. The bar may have been given another message by then, so
            // the callback writes to the message it captured and updates the label only if this
            // bar still holds that message.
            ChatMessage message = _sendMessage;
            NLPTrans.NLPUtils.Instance.TranslateAsyc(_sendMessage.chatText, Language.TranslateTarget, _sendMessage.language,
                _sendMessage.senderUid.ToString(), ChatDlg.openType.ToString(),
                (arg1, arg2, arg3) =>
                {
                    // On success, the translated text and the language returned with it are
                    // written to the captured message, and it is marked as showing the
                    // translation.
                    if (arg1)
                    {
                        message.translateText = arg2;
                        message.language = arg3;
                        message.showTranslated = true;
                        if (_sendMessage == message)
                        {
                            panel.Other_msg.text = arg2;
                            EmojiManager.Instance.ProcessEmojiLabel(panel.Other_msg, false, false);
                            UILabelPostProcess.ProcessCoordinate(panel.Other_msg, coordinateTemple);
                        }
                    }
                });
            if (index == 8)
            {
                Debug.Log("Transing:" + index + ":" + isTranslated + ":" + _sendMessage.chatText + ":" + _sendMessage.translateText);
            }
            _sendMessage.translateType = Language.TranslateTarget;
        }
    }

    public Action<ChatMessage> onPortaitClick;
    public Action<ChatMessage> onBarClick;
    /// <summary>
    /// Raised with this bar's index when the bound message fires its translate-end event, which
    /// SetInfo subscribes to.
    /// </summary>
    public Action<int> onTranslateEnd;
    private void OnTranslateEnd()
    {
        if (onTranslateEnd != null)
        {
            onTranslateEnd(index);
        }
    }

    /// <summary>
    /// Dispatches the message's trace data. There is no null check, so callers must ensure a
    /// message has been set.
    /// </summary>
    public void OnFunctionClick()
    {
        ChatMessageManager.OnChatMessageClick(_sendMessage.traceData);
    }

    /// <summary>
    /// Keeps the relative time current while the bar is active. OnDisable removes the handler.
    /// </summary>
    public void OnEnable()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }

    public void OnDisable()
    {
        // Unsubscribes only while the oscillator instance is still available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    /// <summary>
    /// Unlike Reset, this leaves the translate subscription and the message labels' child objects
    /// in place.
    /// </summary>
    public void Release()
    {
        _displayingIconSymbol = string.Empty;
    }

    public void OnSecond(int serverTime)
    {
        FormatTime();
        if (index == 8)
        {
            Debug.Log("Second:" + index + ":" + isTranslated + ":" + _sendMessage.chatText + ":" + _sendMessage.translateText);
        }
    }

    /// <summary>
    /// The message clicks of both layouts go through the same OnBarClick handling.
    /// </summary>
    public void OnSelfMsgClick()
    {
        OnBarClick();
    }

    public void OnOtherMsgClick()
    {
        OnBarClick();
    }
}
