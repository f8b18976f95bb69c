// Stand-in for Stan's Assets' (IOS Native) GK_Player: a Game Center player; there is no Game Center here, so no photo is ever loaded.
using System;

public class GK_Player
{
    readonly string m_PlayerId;

    public GK_Player(string playerId, string alias, string displayName)
    {
        m_PlayerId = playerId;
    }

    // Would save the player's photo to the file and then call back; no photo exists here, so the callback is not called.
    public void processPhotoTexture(GK_PhotoSize size, string cacheFilePath, Action onPhotoSaved)
    {
        Console.WriteLine("[GameCenter] processPhotoTexture(" + m_PlayerId + ", " + size + ", " + cacheFilePath + "): no photo");
    }
}
