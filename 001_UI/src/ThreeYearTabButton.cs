/*
 * Tab button that adds a "hot" marker on top of the default normal and highlighted states.
 */
using UnityEngine;

public class ThreeYearTabButton : TabButtonDefault
{
    [SerializeField] private GameObject _rootHot = null;

    public void SetHot(bool hot)
    {
        _rootHot.SetActive(hot);
    }
}
