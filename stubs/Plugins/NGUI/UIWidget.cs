// Stand-in for NGUI's UIWidget: a drawable element that keeps its colour, alpha, depth and size; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    // The widget's size in pixels, read by UITable to lay its cells out.
    public int width = 100;
    public int height = 100;

    // Set by the widget's UIPanel once it has gathered the widget into a draw call.
    public UIDrawCall drawCall;

    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mDepth;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }
}
