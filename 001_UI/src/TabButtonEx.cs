/*
 * Holds one PageTabsMonitor.TabButton on a GameObject, editable in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class TabButtonEx : MonoBehaviour
{
    public PageTabsMonitor.TabButton tabButton;
}
