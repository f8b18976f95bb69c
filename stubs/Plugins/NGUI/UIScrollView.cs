// Stand-in for NGUI's UIScrollView: a scrolled panel; ResetPosition puts it back where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 mStartPosition;
    bool mStarted;

    void Awake()
    {
        mStartPosition = transform.localPosition;
        mStarted = true;
    }

    // Scrolls back to the start: the view returns to its first local position.
    public void ResetPosition()
    {
        if (!mStarted)
        {
            mStartPosition = transform.localPosition;
            mStarted = true;
        }
        transform.localPosition = mStartPosition;
    }
}
