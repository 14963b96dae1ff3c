using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One entry of a list made by TemplateAutoGenerator: it holds its index and data, and hands its
/// clicks on to the callbacks added to it, the plain click (AddEvent(callback)) or a named
/// Action&lt;int, object&gt; field of the entry's class (AddEvent("FieldName", callback)).
/// </summary>
public class TemplateBaseUI : MonoBehaviour
{
    protected int _index;
    protected object _data;

    private Action<int, object> _onClick;
    private Dictionary<string, Action<int, object>> _namedEvents = new Dictionary<string, Action<int, object>>();

    public int Index
    {
        get { return _index; }
    }

    public object Data
    {
        get { return _data; }
    }

    public virtual void SetData(int index, object data)
    {
        _index = index;
        _data = data;
    }

    public virtual void ClearData()
    {
        _data = null;
    }

    /// <summary>
    /// NGUI sends OnClick to the touched entry.
    /// </summary>
    public virtual void OnClick()
    {
        if (_onClick != null)
            _onClick(_index, _data);
    }

    public void AddEvent(Action<int, object> callback)
    {
        _onClick -= callback;
        _onClick += callback;
    }

    public void RemoveEvent(Action<int, object> callback)
    {
        _onClick -= callback;
    }

    public void AddEvent(string eventKey, Action<int, object> callback)
    {
        var field = EventField(eventKey);
        if (field == null)
        {
            D.Error("{0} has no event {1}", GetType().Name, eventKey);
            return;
        }
        RemoveEvent(eventKey);
        field.SetValue(this, Delegate.Combine((Delegate)field.GetValue(this), callback));
        _namedEvents[eventKey] = callback;
    }

    public void RemoveEvent(string eventKey)
    {
        Action<int, object> callback;
        var field = EventField(eventKey);
        if (field == null || !_namedEvents.TryGetValue(eventKey, out callback))
            return;
        field.SetValue(this, Delegate.Remove((Delegate)field.GetValue(this), callback));
        _namedEvents.Remove(eventKey);
    }

    FieldInfo EventField(string eventKey)
    {
        var field = GetType().GetField(eventKey, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return field != null && field.FieldType == typeof(Action<int, object>) ? field : null;
    }
}
