using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of cells made from several templates (templates[i]), each cell placed where AddCell
/// says and holding its user data. The cells are made on the next Update or UpdateImmediately,
/// each then filled through OnRefreshCell(cell index, cell, user data).
/// </summary>
public class UICustomContainer : MonoBehaviour
{
    class Cell
    {
        public int templateIndex;
        public Vector3 position;
        public object userData;
        public GameObject instance;
    }

    public List<GameObject> templates = new List<GameObject>();

    public Action<int, GameObject, object> OnRefreshCell;

    private readonly List<Cell> _cells = new List<Cell>();
    private readonly Dictionary<int, Bounds> _templateBounds = new Dictionary<int, Bounds>();
    private bool _dirty;

    /// <summary>The size of a template's cell: as set by SetTemplateBounds, else its widgets' bounds.</summary>
    public Bounds GetTemplateBounds(int templateIndex, bool considerInactive = false)
    {
        Bounds bounds;
        if (_templateBounds.TryGetValue(templateIndex, out bounds))
            return bounds;
        GameObject template = GetTemplate(templateIndex);
        return template == null ? new Bounds() : NGUIMath.CalculateRelativeWidgetBounds(template.transform, considerInactive);
    }

    public void SetTemplateBounds(int templateIndex, Bounds bounds)
    {
        _templateBounds[templateIndex] = bounds;
    }

    public void AddCell(int templateIndex, Vector3 position, object userData)
    {
        _cells.Add(new Cell() { templateIndex = templateIndex, position = position, userData = userData });
        _dirty = true;
    }

    public void ClearAll()
    {
        foreach (Cell cell in _cells)
        {
            if (cell.instance != null)
            {
                cell.instance.SetActive(false);
                Destroy(cell.instance);
            }
        }
        _cells.Clear();
        _dirty = false;
    }

    /// <summary>Each made cell with its user data.</summary>
    public void ForeachInstance(Action<GameObject, object> action)
    {
        foreach (Cell cell in _cells.ToArray())
        {
            if (cell.instance != null)
                action(cell.instance, cell.userData);
        }
    }

    public void UpdateImmediately()
    {
        _dirty = false;
        for (int i = 0; i < _cells.Count; i++)
        {
            Cell cell = _cells[i];
            if (cell.instance != null)
                continue;
            GameObject template = GetTemplate(cell.templateIndex);
            if (template == null)
                continue;
            cell.instance = NGUITools.AddChild(gameObject, template);
            cell.instance.SetActive(true);
            cell.instance.transform.localPosition = cell.position;
            if (OnRefreshCell != null)
                OnRefreshCell(i, cell.instance, cell.userData);
        }
    }

    void Update()
    {
        if (_dirty)
            UpdateImmediately();
    }

    GameObject GetTemplate(int templateIndex)
    {
        return templateIndex >= 0 && templateIndex < templates.Count ? templates[templateIndex] : null;
    }
}
