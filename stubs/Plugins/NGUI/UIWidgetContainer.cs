// Stand-in for NGUI's UIWidgetContainer: the common base of NGUI's interaction and layout components.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }
