/*
 * Extension methods that set the text of the first UILabel found under a UIImageButton or
 * UIButton; if no label exists, nothing happens.
 */
using UnityEngine;

static class BRANELORExtensions
{
    public static void setTitle(this UIImageButton btn, string text)
    {
        UILabel lblTitle = btn.transform.GetComponentInChildren<UILabel>();
        if (lblTitle != null)
        {
            lblTitle.text = text;
        }
    }
    public static void setTitle(this UIButton btn, string text)
    {
        UILabel lblTitle = btn.transform.GetComponentInChildren<UILabel>();
        if (lblTitle != null)
        {
            lblTitle.text = text;
        }
    }

}
