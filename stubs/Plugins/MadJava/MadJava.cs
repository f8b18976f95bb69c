// Stand-in for the Java side of the Mad ad SDK (com.renvidex.libad.MadAdManager and AdType): always ready; it calls the registered listener as the device does, and a shown full banner or video closes one frame after it shows.
using UnityEngine;

internal sealed class MadAdManagerJava : JavaClassStandIn
{
    AndroidJavaProxy m_Listener;

    public override string ClassName
    {
        get { return "com.renvidex.libad.MadAdManager"; }
    }

    public override object Call(string methodName, object[] args)
    {
        switch (methodName)
        {
            case "setListener":
                m_Listener = (AndroidJavaProxy)args[0];
                break;
            case "initFullBanner":
                Tell("onInit", AdType((bool)args[2] ? "FULL_BANNER_P" : "FULL_BANNER_L"));
                return true;
            case "initVideoAd":
                Tell("onInit", AdType((bool)args[2] ? "VIDEO_P" : "VIDEO_L"));
                return true;
            case "addBanner":
                // The banner's view is a plain Java object: its calls are logged.
                Show((AndroidJavaObject)args[1], null);
                break;
            case "showFullBanner":
                Show(AdType("FULL_BANNER_L"), "onCloseFullBanner");
                break;
            case "showVideoAd":
                // The Java interface spells it onCloseVideAd.
                Show(AdType("VIDEO_L"), "onCloseVideAd");
                break;
            case "onAppLifeCycleStart":
            case "onAppLifeCyclePause":
            case "onAppLifeCycleExit":
                return true;
        }
        return null;
    }

    static AndroidJavaObject AdType(string name)
    {
        return JavaObject(new MadAdTypeJava(name));
    }

    // The ad is received and shown on the next frame; a full banner or video closes one frame after that.
    void Show(AndroidJavaObject adType, string close)
    {
        Tell("onReceiveAd", adType);
        Tell("onShowAd", adType);
        if (close != null)
            StandInUpdater.NextFrame(() => Tell(close));
    }

    void Tell(string methodName, params object[] args)
    {
        AndroidJavaProxy listener = m_Listener;
        if (listener != null)
            StandInUpdater.NextFrame(() => listener.Invoke(methodName, args));
    }
}

// com.renvidex.libad.AdType: the class answers its static fields (BANNER, SMART_BANNER, ...) with its values, and
// a value's toString answers its name.
internal sealed class MadAdTypeJava : JavaClassStandIn
{
    readonly string m_Name;

    MadAdTypeJava()
    {
    }

    internal MadAdTypeJava(string name)
    {
        m_Name = name;
    }

    public override string ClassName
    {
        get { return "com.renvidex.libad.AdType"; }
    }

    public override object Call(string methodName, object[] args)
    {
        if (m_Name == null)
            return new MadAdTypeJava(methodName);
        return methodName == "toString" ? m_Name : null;
    }
}
