// Stand-in for the Tnk SDK's TnkAd.EventHandler: the MonoBehaviour base whose callbacks the Tnk plugin calls, found by its GameObject's name.
using UnityEngine;

namespace TnkAd
{
    public class EventHandler : MonoBehaviour
    {
        public string handlerName;

        // An ad was prepared and can be shown.
        public virtual void onLoad()
        {
        }

        public virtual void onShow()
        {
        }

        // type tells how the ad was closed.
        public virtual void onClose(int type)
        {
        }

        public virtual void onFailure(int errCode)
        {
        }

        public virtual void onVideoCompleted(bool skipped)
        {
        }

        public virtual void onReturnQueryPoint(int point)
        {
        }

        public virtual void onReturnPurchaseItem(long curPoint, long seqId)
        {
        }

        public virtual void onReturnQueryPublishState(int state)
        {
        }
    }
}
