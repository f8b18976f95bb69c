// Stand-in for Google Mobile Ads' AdPosition: where a banner sits (the game sets it in the inspector only).
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
    }
}
