/// <summary>
/// Each frame, shows one of two jump buttons when the scroll view's content overflows along its
/// movement axis: the end button while the view is near its start, the start button otherwise, and
/// neither when nothing overflows. Clicking either button jumps to the opposite end, chosen by the
/// _isStart value the last Update computed.
/// </summary>
public class UIScrollButton : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject GoToEnd;
    public UnityEngine.GameObject GoToStart;
    public UIScrollView ScrollView;

    private bool _isStart;
    private const float Epsilon = 30f;

    private void Start()
    {
        UIEventListener.Get(GoToEnd).onClick = OnButtonClicked;
        UIEventListener.Get(GoToStart).onClick = OnButtonClicked;
    }

    private void Update()
    {
        if (CheckShowButton())
        {
            float firstPos = ScrollView.movement == UIScrollView.Movement.Horizontal ? ScrollView.panel.clipOffset.x : ScrollView.panel.clipOffset.y;
            // Near the start means within Epsilon of zero: an x offset below 30 horizontally, or a
            // y offset above -30 vertically, so a y offset of -45 already counts as scrolled.
            _isStart = ScrollView.movement == UIScrollView.Movement.Horizontal ? firstPos < Epsilon : firstPos > -Epsilon;
            Utils.SetActive(GoToEnd, _isStart);
            Utils.SetActive(GoToStart, !_isStart);
        }
        else
        {
            Utils.SetActive(GoToEnd, false);
            Utils.SetActive(GoToStart, false);
        }
    }

    private void OnButtonClicked(UnityEngine.GameObject go)
    {
        // A drag amount of 1 is the far end and 0 is the start.
        float amount = _isStart ? 1 : 0;

        if (ScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            ScrollView.SetDragAmount(amount, 0, false);
        }
        else
        {
            ScrollView.SetDragAmount(0, amount, false);
        }
    }

    private bool CheckShowButton()
    {
        return ScrollView.movement == UIScrollView.Movement.Horizontal && ScrollView.shouldMoveHorizontally
            || ScrollView.movement == UIScrollView.Movement.Vertical && ScrollView.shouldMoveVertically;
    }
}
