// Stand-in for NGUI's UIBasicSprite: the fill settings shared by sprites and textures.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360,
    }

    [SerializeField] FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] bool mInvert;

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set { mFillDirection = value; }
    }

    // How much of the sprite is shown, 0 to 1.
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    // Whether the fill runs the other way.
    public bool invert
    {
        get { return mInvert; }
        set { mInvert = value; }
    }
}
