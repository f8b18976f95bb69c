// Stand-in for Unity's Input and KeyCode: this machine has no device keys, so no key is ever pressed.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public class Input
    {
        // True during the frame a key goes down; with no keys there is no such frame.
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
