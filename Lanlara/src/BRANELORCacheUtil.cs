/*
 * Keeps per-key cache expiry times in PlayerPrefs under two prefixed keys: the expiry as
 * DateTime.ToBinary text and the refresh interval in minutes. initCache must run for a key before
 * needRefreshCache is called. needRefreshCache compares the expiry with OSTimeManager's UTC time
 * and, once it has passed, moves the expiry forward by the saved interval.
 */
using UnityEngine;
using DorroRix;
using System;
using System.IO;

public class BRANELORCacheUtil : MonoBehaviour
{

	public static string k_CacheKey_prefix = "DF_CACHE_KEY_";

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public static string getCacheDFPrefix (string key)
	{
		return k_CacheKey_prefix + key;
	}

	public static string getCacheIntervalPrefix (string key)
	{
		return k_CacheKey_prefix + "INTERVAL_" + key;
	}

	public static void initCache (string key, int durationInMinutes)
	{
	
		// An expiry that is already stored is kept, so repeated calls only overwrite the interval.
		if (PlayerPrefs.GetString (getCacheDFPrefix (key), string.Empty).Equals (string.Empty)) {
			DateTime exptime = MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddMinutes (durationInMinutes);
			MonoBehaviour.print ("extime init" + exptime);
			PlayerPrefs.SetString (getCacheDFPrefix (key), exptime.ToBinary ().ToString ());
			PlayerPrefs.Save ();
		}
		PlayerPrefs.SetInt (getCacheIntervalPrefix (key), durationInMinutes);
		PlayerPrefs.Save ();
	}

	public static bool needRefreshCache (string key)
	{
		long temp = System.Convert.ToInt64 (PlayerPrefs.GetString (getCacheDFPrefix (key)));
		DateTime exptime = DateTime.FromBinary (temp);
		// Example: interval 60, expiry 10:00, checked at 10:05. The new expiry becomes 11:05 and
		// true is returned.
		if (exptime < MonoSingletonBase<OSTimeManager>.instance.UTCNow) {
			resetCache (key);
			if (key.Equals ("cache_profile")) {
				clear_profile_cache ();
			}
			return true;
		}
		return false;
	}
	
	public static void resetCache (string key)
	{
		// Falls back to 60 minutes if no interval was saved.
		int durationInMinutes = PlayerPrefs.GetInt (getCacheIntervalPrefix (key), 60);
		DateTime exptime = MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddMinutes (durationInMinutes);
		PlayerPrefs.SetString (getCacheDFPrefix (key), exptime.ToBinary ().ToString ());
		PlayerPrefs.Save ();
	}

	private static void clear_profile_cache ()
	{
		MonoBehaviour.print ("clear_profile_cache");
		// For the profile key, every file directly in this directory is deleted; subdirectories
		// are left alone.
		DirectoryInfo tempDir = new DirectoryInfo (KakaoLBManager.getFBCacheDir ());
		var files = tempDir.GetFiles ();
		foreach (FileInfo file in files) {
			file.Delete ();
		}
	}

}
