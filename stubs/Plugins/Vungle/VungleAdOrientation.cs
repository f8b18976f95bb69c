// Stand-in for the Vungle SDK's VungleAdOrientation: the orientation option given to Vungle.playAdWithOptions.
public enum VungleAdOrientation
{
    Default
}
