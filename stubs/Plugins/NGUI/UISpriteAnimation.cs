// Stand-in for NGUI's UISpriteAnimation: frame animation of the sprite beside it (no atlas here: only its first frame is known); ResetToBeginning shows that frame again.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    UISprite mSprite;
    string mFirstFrame;

    void Start()
    {
        mSprite = GetComponent<UISprite>();
        if (mSprite != null) mFirstFrame = mSprite.spriteName;
    }

    // Starts the animation over from its first frame.
    public void ResetToBeginning()
    {
        if (mSprite != null) mSprite.spriteName = mFirstFrame;
    }
}
