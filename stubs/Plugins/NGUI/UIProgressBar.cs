// Stand-in for NGUI's UIProgressBar: keeps its value (0 to 1) and the widget that shows the filled part.
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
    public UIWidget foregroundWidget;

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
