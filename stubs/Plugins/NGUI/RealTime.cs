// Stand-in for NGUI's RealTime: the time between frames that does not follow Time.timeScale.
using UnityEngine;

public class RealTime : MonoBehaviour
{
    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
