// Stand-in for NGUI's UIAnchor: keeps its object at the centre of the UI camera's view, again when the screen size changes.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    void Start()
    {
        ScreenSizeChanged();
    }

    // Places the object again: at the centre of the UI camera's view, keeping its depth.
    public void ScreenSizeChanged()
    {
        Camera cam = UICamera.mainCamera;
        if (cam == null) return;
        Vector3 center = cam.transform.position;
        Vector3 pos = transform.position;
        transform.position = new Vector3(center.x, center.y, pos.z);
    }
}
