/*
 * Static bridges from game code to platform UI. Event notices become an Android toast or, on other
 * platforms, log lines. Three helpers call named methods on the current Android activity through
 * JNI.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class BRANELOREventNotifierBinding : MonoBehaviour {

	/// <summary>
	/// Binds to a native function linked into the app binary, which is how Unity reaches iOS
	/// plugins.
	/// </summary>
	[DllImport ("__Internal", EntryPoint="_openCustomScheme")] 
	static private extern void _openCustomScheme(string schemeURL,string storeURL);

	public static void branelorNofityEvent(string title,string message,string imagNm,float duration){
		if (Application.platform == RuntimePlatform.Android) {
			MonoBehaviour.print ("toastShow:" + title + "/" + message);
			// Title and message are joined by a newline into a single toast.
			AndroidToast.ShowToastNotification (title + "\n" + message, 1);
		} else {
			MonoBehaviour.print ("********** EVENT NOTIFICATION \t*******");
			MonoBehaviour.print ("title : " + title);
			MonoBehaviour.print ("message : " + message);
			MonoBehaviour.print ("icon :" + imagNm);
			MonoBehaviour.print ("duration : " + duration);
		}
	}

	public static void openCustomScheme(string schemeURL,string storeURL){
		MonoBehaviour.print ("open:" + schemeURL + "," + storeURL);
		// These three helpers need Android with a running UnityPlayer activity that defines the
		// called Java method.
		AndroidJavaClass clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("openCustomApp", schemeURL, storeURL);
	}

	public static void quitApplicationNative(){
		MonoBehaviour.print ("quit Application");
		AndroidJavaClass clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("quitApplication");
	}

	public static void confirmExitNative(){
		MonoBehaviour.print ("confirmExitNative");
		AndroidJavaClass clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("confirmQuitApplication");
	}
}
