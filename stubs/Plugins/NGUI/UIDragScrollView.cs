// Stand-in for NGUI's UIDragScrollView: names the scroll view that drags on this object move (no dragging here).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
