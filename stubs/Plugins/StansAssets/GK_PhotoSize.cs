// Stand-in for Stan's Assets' (IOS Native) GK_PhotoSize: the size of a Game Center player photo.
public enum GK_PhotoSize
{
    SMALL
}
