// Stand-in for the Everyplay SDK's EveryplayThumbnailPool: the component holding thumbnails of recordings; nothing records here, so it stays empty.
using UnityEngine;

public class EveryplayThumbnailPool : MonoBehaviour
{
    public Texture2D[] thumbnailTextures = new Texture2D[0];

    public int availableThumbnailCount
    {
        get { return 0; }
    }

    public Vector2 thumbnailScale = new Vector2(1f, 1f);
}
