// Stand-in for the FingerGestures plug-in's DragGesture: a drag of one finger; no touch screen here,
// so it only carries the finger's screen position it is given.
using UnityEngine;

public class DragGesture
{
	public Vector2 Position { get; set; }
}
