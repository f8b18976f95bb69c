// Stand-in for the Tapjoy SDK's TJPlacement: content is always ready; a request succeeds and a shown placement completes and is dismissed one frame later.
using System;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        readonly string m_Name;

        public static event Action<TJPlacement> OnRequestSuccess;

        public static event Action<TJPlacement, string> OnRequestFailure;

        public static event Action<TJPlacement> OnContentReady;

        public static event Action<TJPlacement> OnContentShow;

        public static event Action<TJPlacement> OnContentDismiss;

        TJPlacement(string name)
        {
            m_Name = name;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public void RequestContent()
        {
            Console.WriteLine("[Tapjoy] RequestContent(" + m_Name + ")");
            StandInUpdater.NextFrame(() =>
            {
                if (OnRequestSuccess != null)
                    OnRequestSuccess(this);
                if (OnContentReady != null)
                    OnContentReady(this);
            });
        }

        /// <summary>
        /// Always true here, even unrequested; Tapjoy's is true only once requested content has
        /// loaded.
        /// </summary>
        public bool IsContentReady()
        {
            return true;
        }

        public bool IsContentAvailable()
        {
            return true;
        }

        public void ShowContent()
        {
            Console.WriteLine("[Tapjoy] ShowContent(" + m_Name + ")");
            StandInUpdater.NextFrame(() =>
            {
                if (OnContentShow != null)
                    OnContentShow(this);
                // Raised for any placement here; Tapjoy raises it only after video content.
                Tapjoy.RaiseVideoComplete();
                if (OnContentDismiss != null)
                    OnContentDismiss(this);
            });
        }
    }
}
