// Stand-in for Unity's small enums (HideFlags, RuntimePlatform, Space, ...), with Unity's values.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's HideFlags has further members; only these three are declared here.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1,
        HideInInspector = 2,
        HideAndDontSave = 61
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
