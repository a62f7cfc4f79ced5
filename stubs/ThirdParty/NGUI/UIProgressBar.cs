// Stand-in for NGUI (third-party Unity asset): progress bar and scroll bar. They keep their value
// (snapped to numberOfSteps) and run onChange when it changes; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom
    }

    public UIWidget foregroundWidget;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float _value = 1f;
    private float _alpha = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return Mathf.Round(_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            return _value;
        }
        set
        {
            float before = this.value;
            _value = Mathf.Clamp01(value);
            if (before != this.value)
            {
                EventDelegate.Execute(onChange);
            }
        }
    }

    public float alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = value;
            UIWidget own = GetComponent<UIWidget>();
            if (own != null)
            {
                own.alpha = value;
            }
            if (foregroundWidget != null)
            {
                foregroundWidget.alpha = value;
            }
        }
    }
}

public class UIScrollBar : UIProgressBar
{
    private float _barSize = 1f;

    public float barSize
    {
        get { return _barSize; }
        set { _barSize = Mathf.Clamp01(value); }
    }
}
