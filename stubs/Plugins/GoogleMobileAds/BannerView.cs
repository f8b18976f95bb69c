// Stand-in for Google Mobile Ads' BannerView: a banner that loads one frame after LoadAd; showing, hiding and destroying it only log.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string m_AdUnitId;

        public event EventHandler<EventArgs> AdLoaded;

        public event EventHandler<EventArgs> AdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_AdUnitId = adUnitId;
            Console.WriteLine("[GoogleMobileAds] BannerView(" + adUnitId + ", " + adSize + ", " + position + ")");
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[GoogleMobileAds] BannerView.LoadAd(" + m_AdUnitId + ")");
            // Loading never fails here: AdLoaded always fires one frame later, while the real SDK
            // can report a failed load instead.
            StandInUpdater.NextFrame(() =>
            {
                if (AdLoaded != null)
                    AdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            Console.WriteLine("[GoogleMobileAds] BannerView.Show(" + m_AdUnitId + ")");
        }

        public void Hide()
        {
            Console.WriteLine("[GoogleMobileAds] BannerView.Hide(" + m_AdUnitId + ")");
        }

        public void Destroy()
        {
            Console.WriteLine("[GoogleMobileAds] BannerView.Destroy(" + m_AdUnitId + ")");
        }
    }
}
