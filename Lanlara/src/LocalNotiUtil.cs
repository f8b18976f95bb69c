/*
 * Schedules and cancels local notifications through the Android notification manager, keyed by a
 * request code that a later cancel must reuse.
 */
using UnityEngine;
using System;

public class LocalNotiUtil : MonoBehaviour
{
    public static void scheduleLocalNotification(int reqCode, string title, string body, DateTime when)
    {
        print("scheduleLocalNotification:" + when + "/" + reqCode + "/" + body + "/" + when);
        setAlarm(reqCode, when, title, body);
    }

    public static void cancelLocalNotification(int reqCode)
    {
        cancelAlarm(reqCode);
    }

    #region Android
    static void cancelAlarm(int reqCode)
    {
        SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(reqCode, true);
    }

    static void setAlarm(int reqCode, DateTime when, string title, string message)
    {
        // The delay is the target time in UTC minus OSTimeManager's UTC now, truncated to whole
        // seconds. A time 90.7 s ahead gives 90, and a past time gives a negative delay.
        SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(reqCode, title, message, (int)(when.ToUniversalTime() - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow).TotalSeconds);
    }

    void onAlarmDidAdd(string param)
    {
        Debug.Log("message from onAlarmDidAdd: " + param);
    }
    #endregion
}
