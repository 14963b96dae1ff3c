// Stand-in for NGUI's UIWrapContent: a few children stand for a long list; as the scroll view's
// clip moves, children that leave one end are moved to the other and re-filled through
// onInitializeItem(go, wrapIndex, realIndex). Children whose real index is outside
// [minIndex, maxIndex] (when the two differ) are switched off.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem (GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	Transform mTrans;
	UIPanel mPanel;
	UIScrollView mScroll;
	bool mHorizontal = false;
	bool mFirstTime = true;
	bool mStartDisabled = false;
	List<Transform> mChildren = new List<Transform>();

	/// <summary>
	/// Leaves the first sort and wrap to the caller instead of Start.
	/// </summary>
	public void DisableStart () { mStartDisabled = true; }

	protected virtual void Start ()
	{
		if (mStartDisabled) return;
		SortBasedOnScrollMovement();
		WrapContent();
	}

	void OnMove (UIPanel panel) { WrapContent(); }

	bool CacheScrollView ()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		mPanel.onClipMove -= OnMove;
		mPanel.onClipMove += OnMove;
		return true;
	}

	public void SortBasedOnScrollMovement () { SortBasedOnScrollMovement(false); }

	/// <summary>
	/// Takes the children (inactive ones too when asked) in the order of their position along the
	/// scroll direction and lines them up itemSize apart.
	/// </summary>
	public void SortBasedOnScrollMovement (bool includeInactive)
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i)
		{
			Transform t = mTrans.GetChild(i);
			if (includeInactive || t.gameObject.activeInHierarchy) mChildren.Add(t);
		}
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
		mFirstTime = true;
	}

	bool InRange (int realIndex) { return minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex); }

	int RealIndex (Transform t) { return mHorizontal ? Mathf.RoundToInt(t.localPosition.x / itemSize) : Mathf.RoundToInt(t.localPosition.y / itemSize); }

	/// <summary>
	/// Moves the children that left the view to the other end, within [minIndex, maxIndex].
	/// </summary>
	public void WrapContent ()
	{
		if (mPanel == null && !CacheScrollView()) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			bool moved = false;
			if (distance < -extents || distance > extents)
			{
				float shift = distance < -extents ? extents * 2f : -extents * 2f;
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				int realIndex = mHorizontal ? Mathf.RoundToInt(pos.x / itemSize) : Mathf.RoundToInt(pos.y / itemSize);
				if (InRange(realIndex)) { t.localPosition = pos; moved = true; }
			}
			bool show = InRange(RealIndex(t));
			bool wasActive = t.gameObject.activeSelf;
			NGUITools.SetActive(t.gameObject, show);
			if (show && (moved || mFirstTime || !wasActive)) UpdateItem(t, i);
		}
		mFirstTime = false;
	}

	/// <summary>
	/// Fills every child again for its current real index, after the range changed: those within
	/// [minIndex, maxIndex] are shown and filled, the rest switched off (as WrapContent does).
	/// </summary>
	public void RefreshItems ()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			bool show = InRange(RealIndex(t));
			NGUITools.SetActive(t.gameObject, show);
			if (show) UpdateItem(t, i);
		}
	}

	protected virtual void UpdateItem (Transform item, int index)
	{
		if (onInitializeItem != null) onInitializeItem(item.gameObject, index, RealIndex(item));
	}
}
