// Stand-in for Stan's Assets' AndroidNotificationManager: local notifications are logged, never shown.
using System;

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
    public void ScheduleLocalNotification(int id, string title, string message, int delaySeconds)
    {
        Console.WriteLine("[AndroidNotification] ScheduleLocalNotification(" + id + ", " + title + ", " + message + ", in " + delaySeconds + "s)");
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs)
    {
        Console.WriteLine("[AndroidNotification] CancelLocalNotification(" + id + ", " + clearFromPrefs + ")");
    }
}
