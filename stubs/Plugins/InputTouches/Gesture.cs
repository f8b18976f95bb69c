// Stand-in for the Input.Touches library's Gesture event hub: there are no touches here, so its events are raised only through the Raise methods (by a caller standing for the player's fingers).
using System;
using UnityEngine;

public static class Gesture
{
    public static event Action<Vector2> onTouchDownE;

    public static event Action<Vector2> onTouchUpE;

    public static event Action<Vector2> onMouse1DownE;

    public static event Action<Vector2> onMouse1UpE;

    public static event Action<DragInfo> onDraggingE;

    public static event Action<PinchInfo> onPinchE;

    public static void RaiseTouchDown(Vector2 pos)
    {
        if (onTouchDownE != null)
            onTouchDownE(pos);
    }

    public static void RaiseTouchUp(Vector2 pos)
    {
        if (onTouchUpE != null)
            onTouchUpE(pos);
    }

    public static void RaiseMouse1Down(Vector2 pos)
    {
        if (onMouse1DownE != null)
            onMouse1DownE(pos);
    }

    public static void RaiseMouse1Up(Vector2 pos)
    {
        if (onMouse1UpE != null)
            onMouse1UpE(pos);
    }

    public static void RaiseDragging(DragInfo dragInfo)
    {
        if (onDraggingE != null)
            onDraggingE(dragInfo);
    }

    public static void RaisePinch(PinchInfo pinchInfo)
    {
        if (onPinchE != null)
            onPinchE(pinchInfo);
    }
}
