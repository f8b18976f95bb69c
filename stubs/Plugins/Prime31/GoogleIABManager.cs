// Stand-in for Prime31's GoogleIABManager: billing support events; billing is reported supported one frame after IABAndroidManager.initBilling.
using System;

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;

    public static event Action<string> billingNotSupportedEvent;

    internal static void RaiseBillingSupported()
    {
        if (billingSupportedEvent != null)
            billingSupportedEvent();
    }
}
