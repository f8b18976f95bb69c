/*
 * Tracks when the next free gift can be claimed and decides when to show its popup. syncData loads
 * server data into freeGift, turns the remaining seconds into an absolute UTC time and raises the
 * update event. showIfAvailable combines the two shown flags with that time to decide whether to
 * run coShow, which opens the supply box and closes it once its show coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FreeGiftInfo
{
    /// <summary>
    /// Absolute UTC moment computed in syncData, not loaded; availability checks compare the
    /// current time against it.
    /// </summary>
    public DateTime nextFreeGiftTime;
    /// <summary>
    /// Seconds until the next gift as loaded; for example, 90 puts nextFreeGiftTime 90 seconds
    /// after the sync.
    /// </summary>
    public float time_remaing;
    public int count;
}
    
public class OSPlayerFreeGift : BRANELORServerGameData<OSPlayerFreeGift>
{
    public FreeGiftInfo freeGift;

    /// <summary>
    /// Set by the first showIfAvailable call that passes the early exits, so the unconditional
    /// startup show happens once per instance.
    /// </summary>
    public bool isShownOnStartup;
    /// <summary>
    /// Marks that the current availability has already been shown; syncData clears it only while
    /// the gift is unavailable, so the next availability shows again.
    /// </summary>
    public bool isShownOnLastAvailable;

    public static event System.Action OnPlyerFreeGiftUpdated;

    public override bool syncData(Hashtable serverData)
    {
        var isSynOK = this.loadData<FreeGiftInfo>(serverData, freeGift);
        if (isSynOK)
        {
            freeGift.nextFreeGiftTime = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(freeGift.time_remaing);
            print(">>>           >>> freeGift.nextFreeGiftTime:" + freeGift.nextFreeGiftTime);
            print(">>>           >>> now :" + DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow);

            if (isFreeGiftAvailable() == false)//다시 false로 돌아가야 free 잘나옴, 이상함
            {
                isShownOnLastAvailable = false;
            }
            if (OnPlyerFreeGiftUpdated != null)
            {
                OnPlyerFreeGiftUpdated();
            }
        }
        return isSynOK;
    }
    
    public bool isFreeGiftAvailable()
    {
        // Inclusive comparison: the gift counts as available at exactly nextFreeGiftTime.
        return freeGift.nextFreeGiftTime <= DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
    }

    public TimeSpan remaingTimeSpan()
    {
        // Becomes negative once the gift is available.
        return freeGift.nextFreeGiftTime - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
    }

    public IEnumerator showIfAvailable(bool forceShow = false, bool gameResult = false)
    {
        // These exits come before any flag changes, so skipped calls leave isShownOnStartup unset.
        if (GameProgressManager.GetInstance().isLivedVersion() == false)
        {
            UnityEngine.MonoBehaviour.print("skip - free gift");
            yield break;
        }
        if(OS_Player.instance.exp == 0f)
        {
			yield break;
        }

        var shouldShow = false;

        // Checked in order: the first call shows even when nothing is available, later calls need
        // a newly available gift, and a game result shows whenever available; forceShow bypasses
        // all three but not the early exits.
        if (isShownOnStartup == false)
        {
            isShownOnStartup = true;

            if (isFreeGiftAvailable())
            {
                isShownOnLastAvailable = true;
            }
            shouldShow = true;
        }
        else if (isShownOnLastAvailable == false && isFreeGiftAvailable())
        {
            isShownOnLastAvailable = true;
            shouldShow = true;
        }
        else if (gameResult && isFreeGiftAvailable())//게임 행동 후 (게임 승리)
        {
            isShownOnLastAvailable = true;
            shouldShow = true;
        }

        if (shouldShow || forceShow)
            yield return StartCoroutine(coShow());
    }
    IEnumerator coShow()
    {
        UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel supply box");
        yield return this.StartCoroutine(win.show());
        win.close();
    }
}
