// Stand-in for Prime31's EtceteraAndroidManager: the alert-button event, raised only when a caller (a test standing for the user) presses a button.
using System;

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;

    // The user pressed the alert button with this text.
    public static void RaiseAlertButtonClicked(string buttonText)
    {
        if (alertButtonClickedEvent != null)
            alertButtonClickedEvent(buttonText);
    }
}
