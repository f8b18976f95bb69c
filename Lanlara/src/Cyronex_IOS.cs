/*
 * Gets the app id from a natively linked iOS function and returns an empty string on any other
 * platform.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Cyronex_IOS : MonoBehaviour {
	
	[DllImport ("__Internal")]
    private static extern string _getAppid();
	
	public static string getAppId(){
		if( Application.platform != RuntimePlatform.IPhonePlayer )
        {
            return string.Empty;
        }
		print ("getAppId");
		return _getAppid();
	}
}
