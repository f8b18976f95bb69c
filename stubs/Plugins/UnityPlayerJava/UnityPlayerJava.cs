// Stand-in for the Java side of the device's Unity player (com.unity3d.player.UnityPlayer and its currentActivity, the game's activity): quitting the activity ends the program; work posted to its UI thread runs at once.
using UnityEngine;

internal sealed class UnityPlayerJava : JavaClassStandIn
{
    public override string ClassName
    {
        get { return "com.unity3d.player.UnityPlayer"; }
    }

    public override object Call(string methodName, object[] args)
    {
        return methodName == "currentActivity" ? Find("com.unity3d.player.UnityPlayerActivity") : null;
    }
}

internal sealed class UnityPlayerActivityJava : JavaClassStandIn
{
    public override string ClassName
    {
        get { return "com.unity3d.player.UnityPlayerActivity"; }
    }

    public override object Call(string methodName, object[] args)
    {
        if (methodName == "quitApplication")
            Application.Quit();
        else if (methodName == "runOnUiThread")
            ((AndroidJavaRunnable)args[0])();
        return null;
    }
}
