// Stand-in for Unity's Input and KeyCode: a device key (the back key) goes down when the start program calls EngineLoop.PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public class Input
    {
        internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        // Keys pressed since the last frame are down during this one.
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }

        // True during the frame a key goes down.
        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }
    }
}
