// Stand-in for Stan's Assets' (IOS Native) GameCenterManager: there is no Game Center here; a friends request is logged and finds nobody.
using System;

public static class GameCenterManager
{
    public static void RetrieveFriends()
    {
        Console.WriteLine("[GameCenter] RetrieveFriends(): no Game Center player, no friends");
    }
}
