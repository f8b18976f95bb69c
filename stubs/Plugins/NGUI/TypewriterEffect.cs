// Stand-in for NGUI's TypewriterEffect: types the text of the label beside it, charsPerSecond characters a second, then removes itself.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 40;

    UILabel mLabel;
    string mText;
    int mOffset;
    float mElapsed;

    void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
            {
                Destroy(this);
                return;
            }
            mText = mLabel.text;
            mLabel.text = "";
        }

        if (mOffset >= mText.Length)
        {
            Destroy(this);
            return;
        }

        mElapsed += RealTime.deltaTime;
        float interval = 1f / Mathf.Max(1, charsPerSecond);
        while (mElapsed >= interval && mOffset < mText.Length)
        {
            mElapsed -= interval;
            ++mOffset;
        }
        mLabel.text = mText.Substring(0, mOffset);
    }
}
