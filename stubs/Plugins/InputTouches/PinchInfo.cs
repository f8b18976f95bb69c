// Stand-in for the Input.Touches library's PinchInfo: one step of a pinch gesture (positive spreads the fingers, negative closes them).
public class PinchInfo
{
    public float magnitude;

    public PinchInfo(float magnitude)
    {
        this.magnitude = magnitude;
    }
}
