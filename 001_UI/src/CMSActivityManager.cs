/*
 * Lazily created singleton that keeps the current list of CMSActivityData entries. Decode replaces
 * the whole list with new objects, then raises OnCMSActivityDataUpdate so listeners can drop
 * references to old entries. Lookups scan the list by type string. Name and effect lookups map the
 * two known activity types to a localization key or an effect prefab name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CMSActivityManager
{
    private static CMSActivityManager _instance;
    public static CMSActivityManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CMSActivityManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Listeners should re-fetch their entry when this fires, because Decode creates new data
    /// objects.
    /// </summary>
    public Action OnCMSActivityDataUpdate;

    private List<CMSActivityData> _activityDataList = new List<CMSActivityData>();

    public void Initialize()
    {
    }

    public void Dispose()
    {
        // Clears the entries and drops every listener, so UI parts that subscribed must subscribe
        // again.
        _activityDataList.Clear();
        OnCMSActivityDataUpdate = null;
    }

    public void Decode(ArrayList array)
    {
        // A null array keeps the previous list and raises no update.
        if (array == null)
        {
            return;
        }
        _activityDataList.Clear();
        for (int i = 0; i < array.Count; i++)
        {
            // An element that is not a Hashtable still adds an entry; its data Decode returns at
            // once, so the entry keeps default fields and a null type.
            Hashtable hashtable = array[i] as Hashtable;
            CMSActivityData data = new CMSActivityData();
            data.Decode(hashtable);
            _activityDataList.Add(data);
        }
        
        if (OnCMSActivityDataUpdate != null)
        {
            OnCMSActivityDataUpdate();
        }
    }
    
    //通过Type获取活动数据
    public CMSActivityData GetDataByType(string type)
    {
        for (var i = 0; i < _activityDataList.Count; i++)
        {
            // Returns the first match; null when no entry has this type, such as before the first
            // Decode.
            if (_activityDataList[i].type == type)
            {
                return _activityDataList[i];
            }
        }
        return null;
    }

    public string GetNameByType(string type)
    {
        switch (type)
        {
            case CMSActivityType.FRAMEWORK_ACTIVITY:
                return Utils.XLAT("event_glory_light_name");
            case CMSActivityType.ANNIVERSARY:
                return Utils.XLAT("cms_points_event");
        }

        // Unknown types get an empty name.
        return string.Empty;
    }

    public string GetVfxNameByType(string type)
    {
        switch (type)
        {
            case CMSActivityType.FRAMEWORK_ACTIVITY:
                return "iap_package_integral_activity";
            case CMSActivityType.ANNIVERSARY:
                return "iap_package_glory";
        }
        // Unknown types get an empty name; SetVFX in the HUD then tries to load the bare folder
        // path.
        return string.Empty;
    }
}
