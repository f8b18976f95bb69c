// Stand-in for Prime31's EtceteraAndroid: native alerts and the e-mail composer are logged; nothing is shown.
using System;

public static class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton)
    {
        Console.WriteLine("[EtceteraAndroid] showAlert(" + title + ", " + message + ", " + positiveButton + ")");
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        Console.WriteLine("[EtceteraAndroid] showEmailComposer(" + toAddress + ", " + subject + ", " + text + ", " + isHTML + ")");
    }
}
