/*
 * Lays out registered HUD elements in a row, placing only the visible ones. Elements are
 * registered first; Initialize then maps each element to its GameObject and calls its Init. Every
 * frame, Update compares each element's Visible flag with the last value seen and rearranges
 * positions when any flag changed or a new element appeared. UnRegisterAllElement disposes the
 * elements, destroys their GameObjects and clears all state so that a new set can be registered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 像个简单的容器，通过遍历其下所有元素，将激活状态的元素排列。
/// </summary>
public class SimpleContainer : MonoBehaviour
{
    // 排列方向
    private enum Direction
    {
        RightToLeft, // 从右向左
        LeftToRight, // 从左向右

    }
    
    [SerializeField] Direction _direction;

    /// <summary>
    /// 排列时需要保持中心，，默认为新增的按钮从左边边上排列。
    /// </summary>
    [SerializeField] bool _keepCenter;

	/// <summary>
    /// 按钮间距
    /// </summary>
    [SerializeField] int _step;
   	
    /// <summary>
	/// 控件
	/// </summary>
    private List<IElement> _allElement = new List<IElement>();

    /// <summary>
    /// 控件
    /// </summary>
    private Dictionary<IElement, GameObject> _allElementGo = new Dictionary<IElement, GameObject>();

    /// <summary>
    /// 控件状态
    /// </summary>
    private List<bool> _allElementState = new List<bool>();

    /// <summary>
	/// 布局状态
	/// </summary>
	private bool _layoutDirty = false;

    public void RegisterElement(IElement element)
    {
        _allElement.Add(element);       
    }

    /// <summary>
    /// Destroys only the GameObjects recorded by Initialize; elements whose Go was missing are
    /// disposed, but nothing is destroyed for them.
    /// </summary>
    public void UnRegisterAllElement()
    {
        foreach(var ele in _allElement)
        {
            ele.Dispose();
        }
        _allElement.Clear();

        foreach (var kvp in _allElementGo)
        {
            if(kvp.Value)
            {
                Destroy(kvp.Value);
            }
        }
        _allElementGo.Clear();
        _allElementState.Clear();
    }

    public void Initialize()
    {
        foreach (var ele in _allElement)
        {
            var go = ele.Go;
            // A missing Go is logged, but the element still gets Init. Dictionary.Add throws if
            // the same element is already present, so Initialize should run once per registered
            // set.
            if(go)
            {
                _allElementGo.Add(ele, go);
            }
            else
            {
                D.Error("go should not be null.");
            }

            ele.Init();
        }
    }

    /// <summary>
    /// Unsubscribes the elements but keeps the lists, unlike UnRegisterAllElement.
    /// </summary>
    public void Dispose()
    {
        foreach (var ele in _allElement)
        {
            ele.Dispose();
        }
    }

    private void Update()
    {
        // 检测有没有按钮的可见状态发生变化
        for(int i = 0; i < _allElement.Count; ++ i)
        {
            // States are matched to elements by list position. An element registered after the
            // first pass gets its state appended below, which forces a layout.
            bool isVisible = _allElement[i].Visible;

            // 检测状态是否变化
            if (i < _allElementState.Count)
            {
                if (isVisible != _allElementState[i])
                {
                    _allElementState[i] = isVisible;
                    _layoutDirty = true;
                }
            }
            else
            {
                // 加入
                _allElementState.Add(isVisible);
                _layoutDirty = true;
            }
        }

        if (_layoutDirty)
        {
            _layoutDirty = false;

            // 布局
            UpdateLayout();
        }
    }
    private void UpdateLayout()
    {
        // Without centering, the first visible element sits at 0 and the rest extend in the chosen
        // direction.
        long position = 0; // 位置

        if (_keepCenter)
        {
            // 计算按钮数量
            foreach (var ele in _allElement)
            {
                if(ele.Visible)
                {
                    position += 1;
                }
            }

            // Example: with 3 visible elements and _step 100, the start is (3-1)*100/2 = 100, so
            // RightToLeft places them at 100, 0, -100 and LeftToRight at -100, 0, 100. Integer
            // division truncates an odd product, so 2 visible elements with step 101 start at 50.
            position = (position -1) * _step / 2;

            switch (_direction)
            {
                case Direction.RightToLeft:
                    break;
                case Direction.LeftToRight:
                    position = -position;
                    break;
            }

        }
        
        foreach (var ele in _allElement)
        {
            if (ele.Visible)
            {
                switch (_direction)
                {
                    case Direction.RightToLeft:
                        ele.Go.transform.localPosition = new Vector3( position, 0, 0);
                        position -= _step;
                        break;
                    case Direction.LeftToRight:
                        ele.Go.transform.localPosition = new Vector3( position, 0, 0);
                        position += _step;
                        break;
                }
            }
        }
    }

    #region 

    public interface IElement
    {
        GameObject Go { get; }

        void Init();

        void Dispose();

        bool Visible { get; }
    }

    #endregion
}
