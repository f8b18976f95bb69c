// Stand-in for the Input.Touches library's DragInfo: one step of a drag gesture (its screen position).
using UnityEngine;

public class DragInfo
{
    // Screen position of the drag, in pixels.
    public Vector2 pos;

    public DragInfo(Vector2 pos)
    {
        this.pos = pos;
    }
}
