// Stand-in for Stan's Assets' AndroidToast: a toast has no screen here, so its text goes to the log.
using UnityEngine;

public class AndroidToast
{
    public static void ShowToastNotification(string text, int duration)
    {
        Debug.Log("Toast: " + text);
    }
}
