// Stand-in for the PlayerPrefsX community script: bools kept in PlayerPrefs as the ints 1 and 0.
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
    }

    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name, 0) == 1;
    }
}
