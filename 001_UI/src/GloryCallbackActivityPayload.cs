/*
 * Keeps one shared copy of the glory callback event. Pushes registered by Init are decoded into
 * Activity and raise OnActivityDataChanged. FetchUserData asks the server for the player's own
 * state and stores it as CallbackUser or OnlineUser, chosen by Activity's UserType when the reply
 * arrives. Init must run before pushes can arrive. Decode must have set Activity before that
 * reply, or a returning player is filed as OnlineUser. Listeners of OnActivityDataChanged are
 * called after either update.
 */
using System;
using System.Collections;

/// <summary>
/// The glory callback event: its data (from the activity table's "glory_callback" and the push of
/// that name) and the player's own state in it, fetched with GloryCallback:getUserData.
/// </summary>
public class GloryCallbackActivityPayload
{
    /// <summary>
    /// Values of Activity.UserType as the server sends them.
    /// </summary>
    public enum USER_TYPE
    {
        NONE = 0,
        ONLINE = 1,
        RETURN = 2,
    }

    private static GloryCallbackActivityPayload _instance;

    /// <summary>
    /// Created on first read and then kept for the rest of the run.
    /// </summary>
    public static GloryCallbackActivityPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GloryCallbackActivityPayload();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Raised after each push decode and after each successful user data reply that carries a
    /// hashtable.
    /// </summary>
    public event Action OnActivityDataChanged;

    public GloryCallbackActivityData Activity { get; private set; }
    public GloryCallbackUserData OnlineUser { get; private set; }
    public GloryCallbackUserData CallbackUser { get; private set; }

    public string ReturnButtonIcon
    {
        get { return Activity != null ? Activity.ReturnButtonIcon : string.Empty; }
    }

    public string ReturnButtonLabel
    {
        get { return Activity != null ? Utils.FormatTime(Activity.RemainTime, true, true, true) : string.Empty; }
    }

    public void Init()
    {
        MessageHub.inst.GetPortByAction("glory_callback").AddEvent(OnPush);
    }

    private void OnPush(object data)
    {
        Decode(data as Hashtable);
    }

    /// <summary>
    /// A null source changes nothing and raises no event; Activity is created once and decoded
    /// again on later pushes.
    /// </summary>
    public void Decode(Hashtable source)
    {
        if (source == null)
            return;
        if (Activity == null)
            Activity = new GloryCallbackActivityData();
        Activity.Decode(source);
        if (OnActivityDataChanged != null)
            OnActivityDataChanged();
    }

    public bool IsRunning()
    {
        // Running means there is data, it is not empty and it has started, as ActivityBaseData
        // judges them.
        return Activity != null && !Activity.IsEmpty() && Activity.IsStart();
    }

    public bool IsCallbackUser()
    {
        return Activity != null && Activity.UserType == (long)USER_TYPE.RETURN;
    }

    /// <summary>Whether the event's dialog can open; with showTip, says why not.</summary>
    public bool CanOpen(bool showTip)
    {
        // A player of type NONE can never open the dialog, even while the event runs; any other
        // type can.
        bool canOpen = IsRunning() && Activity.UserType != (long)USER_TYPE.NONE;
        if (!canOpen && showTip)
        {
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_event_not_open"));
        }
        return canOpen;
    }

    public void FetchUserData(Action onFetched)
    {
        MessageHub.inst.GetPortByAction("GloryCallback:getUserData").SendRequest(null, (ret, data) =>
        {
            // On a failed request neither user is set and onFetched is not called.
            if (!ret)
                return;
            Hashtable payload = data as Hashtable;
            if (payload != null)
            {
                GloryCallbackUserData user = new GloryCallbackUserData();
                user.Decode(payload["user"] as Hashtable);
                // With no Activity yet, IsCallbackUser is false and the reply goes to OnlineUser.
                if (IsCallbackUser())
                    CallbackUser = user;
                else
                    OnlineUser = user;
                if (OnActivityDataChanged != null)
                    OnActivityDataChanged();
            }
            // Runs after any successful reply, even one whose data is not a hashtable and so set
            // nothing.
            if (onFetched != null)
                onFetched();
        }, true);
    }
}
