// Stand-in for NGUI's UILabel: a text widget that keeps its text (colour and alpha come from UIWidget).
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
