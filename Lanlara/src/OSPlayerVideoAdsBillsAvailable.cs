/*
 * Keeps the same gift timing for a separate server data set. Sync turns remaining seconds into an
 * absolute UTC time and fires this class's own static event; no display flags exist.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OSPlayerVideoAdsBillsAvailable : BRANELORServerGameData<OSPlayerVideoAdsBillsAvailable>
{
    public FreeGiftInfo freeGift;

    public static event System.Action OnPlyerFreeGiftUpdated;

    public override bool syncData(Hashtable serverData)
    {
        var isSynOK = this.loadData<FreeGiftInfo>(serverData, freeGift);
        if (isSynOK)
        {
            // Recomputed on every successful sync, so the time always counts from the latest
            // server value.
            freeGift.nextFreeGiftTime = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(freeGift.time_remaing);
            print(">>>           >>> freeGift.nextFreeGiftTime:" + freeGift.nextFreeGiftTime);
            print(">>>           >>> now :" + DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow);

            if (OnPlyerFreeGiftUpdated != null)
            {
                OnPlyerFreeGiftUpdated();
            }
        }
        return isSynOK;
    }
    
    public bool isFreeGiftAvailable()
    {
        // Inclusive: available at exactly nextFreeGiftTime.
        return freeGift.nextFreeGiftTime <= DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
    }

    public TimeSpan remaingTimeSpan()
    {
        // Negative once available.
        return freeGift.nextFreeGiftTime - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
    }
}
