// Stand-in for NGUI's UISprite: keeps the name of the atlas sprite it shows, its fill and its grey/bright look.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;

    // The sprite's look: drawn in grey, drawn brighter (this game's additions to NGUI's sprite).
    bool mGrayScale;
    bool mBright;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public void GrayScale(bool on)
    {
        mGrayScale = on;
    }

    public void Bright(bool on)
    {
        mBright = on;
    }

    // Snaps the sprite to whole pixels: its local position is rounded.
    public void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
    }
}
