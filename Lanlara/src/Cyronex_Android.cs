/*
 * Wraps a native Android plugin singleton. The static constructor fetches it once through
 * getInstance on Android only, and each accessor forwards a Java call to it. The first two
 * accessors return an empty string on other platforms.
 */
using UnityEngine;

public class Cyronex_Android {
	
	private static AndroidJavaObject _cyronexPlugin;
	
    static Cyronex_Android() {
        if( Application.platform != RuntimePlatform.Android )
        {
            return;
        }
		
		using( var pluginClass = new AndroidJavaClass("com.dorrorix.CyronexManager"))
		{
    	    Debug.Log("pluginClass:" + pluginClass);
            _cyronexPlugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
        }
	}
	public static string getAppId()
	{
		if( Application.platform != RuntimePlatform.Android )
        {
            return string.Empty;
        }
        return _cyronexPlugin.Call<string>("getAppId");
	}
	
	public static string get_cross_shock_user_key()
	{
		if( Application.platform != RuntimePlatform.Android )
        {
            return string.Empty;
        }
        return _cyronexPlugin.Call<string>("getCrossShockUserKey");
	}
    public static string getLanguageLocale()
    {
        // This accessor is usable only on Android, where the static constructor assigns
        // _cyronexPlugin.
        string locale = _cyronexPlugin.Call<string>("getLanguageLocale");
        Debug.Log("_getSystemLanguage" + locale);
        return locale;
    }
}
