/*
 * Holds references set in the Inspector for a milestone thumbnail cell: an image loader, a
 * fallback sprite, a name label and a cleared marker.
 */
using UnityEngine;

public class CellThumbMilestone : MonoBehaviour
{
    public KKProfileImgLoader imgLoader;
    public UISprite imgNothumb;
    public UILabel lblName;
    public UISprite cleared;

    // Use this for initialization
    void Start()
    {
    }

    public void loadThumb(int n, int currentRanking)
    {
    }
}
