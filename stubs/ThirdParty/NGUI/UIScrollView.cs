// Stand-in for NGUI (third-party Unity asset): scroll view. There is no clipped panel to move, so it only
// keeps its scroll bar and settings; ResetPosition puts the bar back at the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum ShowCondition
    {
        Always,
        OnlyIfNeeded,
        WhenDragging
    }

    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public UIProgressBar verticalScrollBar;

    public void ResetPosition()
    {
        if (verticalScrollBar != null)
        {
            verticalScrollBar.value = 0f;
        }
    }

    public void UpdatePosition()
    {
    }

    public void OnScrollBar()
    {
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
