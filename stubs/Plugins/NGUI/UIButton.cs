// Stand-in for NGUI's UIButton: on a click runs its onClick listeners with UIButton.current set, unless it is disabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    // The button whose onClick listeners are running.
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mEnabled = true;
    [SerializeField] string mNormalSprite;

    // A button that is not enabled ignores clicks.
    public bool isEnabled
    {
        get { return enabled && mEnabled; }
        set { mEnabled = value; }
    }

    // The sprite shown while the button rests; setting it shows it on the button's sprite.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    // Unity message sent by the UI camera (or a test) when the button is clicked.
    protected virtual void OnClick()
    {
        if (!isEnabled) return;
        UIButton previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = previous;
        }
    }
}
