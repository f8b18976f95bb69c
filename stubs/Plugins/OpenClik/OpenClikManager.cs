// Stand-in for the OpenClik ad SDK's OpenClikManager: an ad is always ready; requests, shows and hides are logged.
using System;

public class OpenClikManager
{
    public enum AdType
    {
        Interstitial
    }

    static OpenClikManager s_Instance;

    public static OpenClikManager instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new OpenClikManager();
            return s_Instance;
        }
    }

    public bool IsAdReady
    {
        get { return true; }
    }

    public void Request(AdType type)
    {
        Console.WriteLine("[OpenClik] Request(" + type + ")");
    }

    public void Show(AdType type)
    {
        Console.WriteLine("[OpenClik] Show(" + type + ")");
    }

    public void Hide()
    {
        Console.WriteLine("[OpenClik] Hide()");
    }
}
