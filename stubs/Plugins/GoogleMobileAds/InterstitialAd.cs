// Stand-in for Google Mobile Ads' InterstitialAd: always loaded; a shown ad closes one frame later.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string m_AdUnitId;

        public event EventHandler<EventArgs> AdLoaded;

        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            m_AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[GoogleMobileAds] InterstitialAd.LoadAd(" + m_AdUnitId + ")");
            StandInUpdater.NextFrame(() =>
            {
                if (AdLoaded != null)
                    AdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            // Always true, even before LoadAd is called; the real ad reports false until a load
            // has finished.
            return true;
        }

        public void Show()
        {
            Console.WriteLine("[GoogleMobileAds] InterstitialAd.Show(" + m_AdUnitId + ")");
            StandInUpdater.NextFrame(() =>
            {
                if (AdClosed != null)
                    AdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            Console.WriteLine("[GoogleMobileAds] InterstitialAd.Destroy(" + m_AdUnitId + ")");
        }
    }
}
