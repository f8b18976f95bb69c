// Stand-in for Unity's LayerMask: the project's layer names and their numbers (0..31).
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own from 8 on (the names its code asks for).
        // Unnamed slots are null; whoever loads scenes or prefabs may name more.
        internal static readonly string[] s_LayerNames = BuildLayerNames();

        static string[] BuildLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "GUI";
            names[9] = "WALL";
            names[10] = "ENEMY_FORCES";
            names[11] = "PROP_BREAKABLE";
            names[12] = "PLAYER_BULLETS";
            names[13] = "ENEMY_BULLETS";
            return names;
        }

        // The layer's number, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (s_LayerNames[i] != null && s_LayerNames[i] == layerName)
                    return i;
            }
            return -1;
        }
    }
}
