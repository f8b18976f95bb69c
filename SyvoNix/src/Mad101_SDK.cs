#region Using Statements
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;
#endregion

namespace SyvoNix
{
	public enum AdType
	{
		BANNER = 0,
		LARGE_BANNER = 1,
		SMART_BANNER = 2,
		FULL_BANNER_P = 3,
		FULL_BANNER_L = 4,
		VIDEO_P = 5,
		VIDEO_L = 6
	}

	public enum AlignOption
	{
		TOP = 0,
		BOTTOM = 1
	}

	public class Mad101_SDK : MonoBehaviour
	{
		public delegate void onInitDelegate(string adType);
		public delegate void onReceiveAdDelegate(string adType);
		public delegate void onShowAdDelegate(string adType);
		public delegate void onClickAdDelegate(string adType);
		public delegate void onCloseFullBannerDelegate();
		public delegate void onCloseVideoAdDelegate();
		public delegate void onFailToInitDelegate(string errMsg);
		public delegate void onFailToReceiveAdDelegate(string errMsg);

		/// <summary>
		/// Occurs when on Init Mad SDK
		/// </summary>
		public static onInitDelegate onInit;
		/// <summary>
		/// Occurs when on receive ad from server
		/// </summary>
		public static onReceiveAdDelegate onReceiveAd;
		/// <summary>
		/// Occurs when on Show Mad SDK's Ad
		/// </summary>
		public static onShowAdDelegate onShowAd;
		/// <summary>
		/// Occurs when on click Mad SDK's Ad
		/// </summary>
		public static onClickAdDelegate onClickAd;
		/// <summary>
		/// Occurs when Mad SDK's FullBanner Ad is closed
		/// </summary>
		public static onCloseFullBannerDelegate onCloseFullBanner;
		/// <summary>
		/// Occurs when close Mad SDK's VideoAd
		/// </summary>
		public static onCloseVideoAdDelegate onCloseVideoAd;
		/// <summary>
		/// Occurs when on failure or error in [Init]
		/// </summary>
		public static onFailToInitDelegate onFailToInit;
		/// <summary>
		/// Occurs when on failure or error in [loadAd, updateAd or removeAd] 
		/// </summary>
		public static onFailToReceiveAdDelegate onFailToReceiveAd;

		private static string mAppId = null;
		private static bool mIsInit = false;
		private static bool mIsDebugable = false;
		private static Mad101_SDK mSharedInstance = null;
		/// <summary>
		/// Maps banner id to its Java view; only added to in addMadBanner and emptied in
		/// removeAllBannerTask, with no per-banner removal.
		/// </summary>
		private static Dictionary<ulong, AndroidJavaObject> mAndroidMadBannerMap = new Dictionary<ulong, AndroidJavaObject>();

		/// <summary>
		/// Gets or sets a value indicating whether show Mad SDK Log.
		/// </summary>
		public static bool debugable
		{
			get
			{
				return mIsDebugable;
			}
			set
			{
				mIsDebugable = value;
			}
		}

		/// <summary>
		/// Reuses any Mad101_SDK already in the scene, otherwise creates a hidden helper that
		/// survives scene loads, so at most one is made per run.
		/// </summary>
		private static Mad101_SDK SharedInstance
		{
			get
			{
				if (mSharedInstance == null)
				{
					mSharedInstance = FindObjectOfType(typeof(Mad101_SDK)) as Mad101_SDK;
				}

				if (mSharedInstance == null)
				{
					var obj = new GameObject();
					// HideAndDontSave keeps the helper out of the hierarchy and out of saved
					// scenes.
					obj.hideFlags = HideFlags.HideAndDontSave;
					mSharedInstance = obj.AddComponent<Mad101_SDK>();
					obj.name = "Mad101HelperObject";
					DontDestroyOnLoad(obj);
				}

				return mSharedInstance;
			}
		}

		/// <summary>
		/// Receives callbacks from the Java MadEventListener interface. Method names must match the
		/// Java interface exactly, which is why onCloseVideAd keeps that spelling while it raises
		/// onCloseVideoAd.
		/// </summary>
		class MadEventListener : AndroidJavaProxy
		{
			public MadEventListener()
				:base("com.renvidex.libad.MadAdManager$MadEventListener")
			{
			}

			/// <summary>
			/// Proxy callbacks run on a Java thread, not Unity's main thread, so handlers attached
			/// to these events should not touch Unity objects directly.
			/// </summary>
			public void onInit(AndroidJavaObject adType)
			{
				MadLog("MadEventListener : onInit(" + adType.Call<string>("toString") + ")");
				// Each event is null-checked because none has a default subscriber; an event with
				// no handler is simply dropped after logging.
				if (Mad101_SDK.onInit != null)
				{
					Mad101_SDK.onInit(adType.Call<string>("toString"));
				}
			}

			public void onFailToInit(AndroidJavaObject err)
			{
				MadLog("MadEventListener : onFailToInit(" + err.Call<string>("getDesc") + ")");
				if (Mad101_SDK.onFailToInit != null)
				{
					Mad101_SDK.onFailToInit(err.Call<string>("getDesc"));
				}
			}

			public void onReceiveAd(AndroidJavaObject adType)
			{
				MadLog("MadEventListener : onReceiveAd(" + adType.Call<string>("toString") + ")");
				if (Mad101_SDK.onReceiveAd != null)
				{
					Mad101_SDK.onReceiveAd(adType.Call<string>("toString"));
				}
			}

			public void onShowAd(AndroidJavaObject adType)
			{
				MadLog("MadEventListener : onShowAd[" + adType.Call<string>("toString") + "]");
				if (Mad101_SDK.onShowAd != null)
				{
					Mad101_SDK.onShowAd(adType.Call<string>("toString"));
				}
			}

			public void onClickAd(AndroidJavaObject adType)
			{
				MadLog("MadEventListener : onclickAd[" + adType.Call<string>("toString") + "]");
				if (Mad101_SDK.onClickAd != null)
				{
					Mad101_SDK.onClickAd(adType.Call<string>("toString"));
				}
			}

			public void onFailToReceiveAd(AndroidJavaObject err)
			{
				MadLog("MadEventListener : onFailToReceiveAd[" + err.Call<string>("getDesc") + "]");
				if (Mad101_SDK.onFailToReceiveAd != null)
				{
					Mad101_SDK.onFailToReceiveAd(err.Call<string>("getDesc"));
				}
			}

			public void onCloseFullBanner()
			{
				MadLog("MadEventListener : onCloseFullBanner");
				if (Mad101_SDK.onCloseFullBanner != null)
				{
					Mad101_SDK.onCloseFullBanner();
				}
			}

			public void onCloseVideAd()
			{
				MadLog("MadEventListener : onCloseVideAd");
				if (Mad101_SDK.onCloseVideoAd != null)
				{
					Mad101_SDK.onCloseVideoAd();
				}
			}
		}

		/// <summary>
		/// Init allows you to set mobile SDK AppId to Mad SDK. Must be called on the first place.
		/// </summary>
		/// <param name="appId">App identifier.</param>
		/// <returns>Return True if request is successful; otherwise, false.</returns>
		public static bool init(string appId)
		{
			MadLog(">> init");
			// A second init returns false and keeps the first app id; the listener is registered
			// only once.
			if (mIsInit == true)
			{
				MadLog("init >> already init");
				return false;
			}

			// Set before the platform check, so on non-Android platforms the later calls pass
			// their init guards and then return their own "not supported" values.
			mAppId = appId;
			mIsInit = true;

			if (Application.platform == RuntimePlatform.Android)
			{
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				{
					MadLog("    |- set Mad Event Listener");
					mad.CallStatic("setListener", 
								   	new MadEventListener());
				}
			}

			MadLog("init >>");
			return true;
		}
		
		/// <summary>
		/// Init FullBanner allows you can set mobile fullbanner SDK orientation. 
		/// Can be called multiple times and must be called before calling showFullBanner
		/// </summary>
		/// <param name="isPortrait">If set to <c>true</c> is portrait.
		/// <br>true - portrait, false = landscape</br>
		/// </param>
		/// <returns>Return True if request is successful; otherwise, false.</returns>
		public static bool initFullBanner(bool isPortrait)
		{
			MadLog(">> initFullBanner");
			// Guarded on mAppId rather than mIsInit, so init(null) marks the bridge as initialised
			// yet still blocks full-banner and video setup.
			if (mAppId == null)
			{
				// ex) CSharp -> call initFullBanner() before call Mad101_SDK.init()
				MadLog("initFullBanner >> before init Mad101_SDK");
		  		return false;
			}

			if (Application.platform == RuntimePlatform.Android)
			{	
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
			    	MadLog("initFullBanner >>");
			    	return mad.CallStatic<bool>("initFullBanner", activity, mAppId, isPortrait);
				}   
			}

			// Returns true off Android, unlike the banner calls which return 0 or false there.
			MadLog("initFullBanner >> not supported OS");
		    return true;
		}
		
		/// <summary>
		/// InitVideoAd allows you can set mobile videoAd SDK orientation.
		/// Can be called multiple times and must be called before calling showMadVideoAd
		/// </summary>
		/// <param name="isPortrait">If set to <c>true</c> is portrait.
		/// <br>true - portrait, false = landscape</br>
		/// </param>
		/// <returns>Return True if request is successful; otherwise, false.</returns>
		public static bool initVideoAd(bool isPortrait)
		{
			MadLog(">> initVideoAd");
			if (mAppId == null)
			{
				// ex) CSharp -> call initVideoAd() before call Mad101_SDK.init()
				MadLog("initFullBanner >> before init Mad101_SDK");
		  		return false;
			}

			if (Application.platform == RuntimePlatform.Android)
			{	
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
			    	MadLog("initVideoAd >>");
			    	return mad.CallStatic<bool>("initVideoAd", activity, mAppId, isPortrait);
				}   
			}

			MadLog("initVideoAd >> not supported OS");
		    return true;
		}
		
		/// <summary>
		/// add Mad Banner with default (Type : SMART_BANNER, Align: Bottom)
		/// </summary>
		/// <returns>Return the banner's unique id if successful, otherwise 0.</returns>
		public static ulong addMadBanner()
		{
			return addMadBanner(AdType.SMART_BANNER, AlignOption.BOTTOM);
		}

		/// <summary>
		/// add Mad Banner
		/// </summary>
		/// <param name="adType">Type of Banner 
		/// <br>BANNER</br>
		/// <br>LARGE_BANNER</br>
		/// <br>SMART_BANNER</br>
		/// </param>
		/// <param name="alignOption">Align of Banner 
		/// <br>TOP</br>
		/// <br>BOTTOM</br>
		/// </param>
		/// <returns>Return the banner's unique id if successful, otherwise 0.</returns>
		public static ulong addMadBanner(AdType adType, AlignOption alignOption)
		{
			MadLog(">> addMadBanner");
			if (mIsInit == false)
			{
				// ex) CSharp -> call init() before call Mad101_SDK.addMadBanner()
				MadLog("addMadBanner >> before init Mad101_SDK");
		  		return 0;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				using (var type = new AndroidJavaClass("com.renvidex.libad.AdType"))
				{	
					AndroidJavaObject raiseAdType = null;

					switch (adType)
					{
						case AdType.BANNER:
							raiseAdType = type.GetStatic<AndroidJavaObject>("BANNER");
							break;
						case AdType.LARGE_BANNER:
							// The Java field name read here is "LARGE_BANNERA", not
							// "LARGE_BANNER"; GetStatic fails at run time if the Java AdType has
							// no field by that exact name, so keep both sides in step.
							raiseAdType = type.GetStatic<AndroidJavaObject>("LARGE_BANNERA");
							break;
						case AdType.SMART_BANNER:
							raiseAdType = type.GetStatic<AndroidJavaObject>("SMART_BANNER");
							break;
						// Only the three banner kinds are accepted; FULL_BANNER_* and VIDEO_* fall
						// through to 0, the same value returned for "not initialised" and "not
						// Android".
						default:
							return 0;	// default is none
					}

					MadLog("  |- Adtype : " + raiseAdType.Call<string>("toString"));

					using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
					using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						var isBottom = alignOption == AlignOption.BOTTOM;

						AndroidJavaObject newMadBanner = mad.CallStatic<AndroidJavaObject>("addBanner", 
																						   activity, 
																						   raiseAdType, 
																						   mAppId, 
																						   isBottom);
	
						// The id is the hash code of the Java proxy object, not a counter, so two
						// banners can yield the same value; Dictionary.Add then throws
						// ArgumentException instead of overwriting. A zero here would also look
						// like the failure value callers test for.
						ulong id = (ulong)newMadBanner.GetHashCode();
						lock (mAndroidMadBannerMap) mAndroidMadBannerMap.Add(id, newMadBanner);

						MadLog("  |- banner id : " + id);
						MadLog("addMadBanner >>");
						return id;
					}
				}
			}

			MadLog("addMadBanner >> not supported OS");
			return 0;
		}

		/// <summary>
		/// Adds the mad banner
		/// </summary>
		/// <param name="adType">Type of Banner 
		/// <br>BANNER</br>
		/// <br>LARGE_BANNER</br>
		/// <br>SMART_BANNER</br>
		/// </param>
		/// <param name="rect">The place where you want the banner to be located</param>
		/// <returns>Return the banner's unique id if successful, otherwise 0.</returns>
		public static ulong addMadBanner(AdType adType, Rect rect)
		{
			MadLog(">> addMadBanner");
			if (mIsInit == false)
			{
				// ex) CSharp -> call init() before call Mad101_SDK.addMadBanner()
				MadLog("addMadBanner >> before init Mad101_SDK");
		  		return 0;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				using (var type = new AndroidJavaClass("com.renvidex.libad.AdType"))
				{	
					AndroidJavaObject raiseAdType = null;

					switch (adType)
					{
						case AdType.BANNER:
							raiseAdType = type.GetStatic<AndroidJavaObject>("BANNER");
							break;
						case AdType.LARGE_BANNER:
							// Same Java field name as the aligned overload; both switches must
							// stay identical so the two addMadBanner variants map AdType the same
							// way.
							raiseAdType = type.GetStatic<AndroidJavaObject>("LARGE_BANNERA");
							break;
						case AdType.SMART_BANNER:
							raiseAdType = type.GetStatic<AndroidJavaObject>("SMART_BANNER");
							break;
						default:
							return 0;	// default is none
					}

					MadLog("  |- Adtype : " + raiseAdType.Call<string>("toString"));

					// Unity Rect is float; the casts truncate toward zero, so a rect at x 10.7
					// with width 100 becomes left 10 and right 110 (xMax 110.7). Coordinates are
					// passed as given, with no flip between Unity's and Android's vertical origin.
					using (var viewType = new AndroidJavaObject("android.graphics.Rect"))
					{
						viewType.Set<int>("left", (int)rect.x);
						viewType.Set<int>("top", (int)rect.y);
						viewType.Set<int>("right", (int)rect.xMax);
						viewType.Set<int>("bottom", (int)rect.yMax);

						using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
						using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
						using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							AndroidJavaObject newMadBanner = mad.CallStatic<AndroidJavaObject>("addBanner", 
																							   activity, 
																							   raiseAdType, 
																							   mAppId, 
																							   viewType);
							ulong id = (ulong)newMadBanner.GetHashCode();
							lock (mAndroidMadBannerMap) mAndroidMadBannerMap.Add(id, newMadBanner);
							MadLog("  |- banner id : " + id);
							MadLog("addMadBanner >>");
							return id;
						}
					}
				}
			}

			MadLog("addMadBanner >> not supported OS");
			return 0;
		}

		/// <summary>
		/// Sets the mad banner visibility
		/// </summary>
		/// <returns><c>true</c>, if mad banner visibility was set, <c>false</c> otherwise.</returns>
		/// <param name="id">targe Banner Unique Id(ulong)</param>
		/// <param name="isVisible">If set to <c>true</c> is visible.</param>
		public static bool setMadBannerVisibility(ulong id, bool isVisible)
		{
			MadLog(">> setMadBannerVisibility");
			if (mIsInit == false)
			{
				// ex) CSharp -> call init() before call Mad101_SDK.setMadBannerVisibility()
				MadLog("setMadBannerVisibility >> before init Mad101_SDK");
		  		return false;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaObject targetBannerView = null;
				try
				{
					// An unknown id, including 0 from a failed addMadBanner, lands in the catch
					// and returns false instead of throwing to the caller.
					lock (mAndroidMadBannerMap) targetBannerView = mAndroidMadBannerMap[id];
				}
				catch (KeyNotFoundException e)
				{
					MadLog("setMadBannerVisibility >> not found target banner object");
					MadLog(e.StackTrace);
					return false;
				}

				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					MadLog("setMadBannerVisibility >> " + isVisible + ", activity : " 
						  + activity.GetHashCode() + ", banner id : " + id);
					// Visibility is changed through the manager with the current activity; the
					// result of that call is not checked, so true means only that the id was
					// found.
					mad.CallStatic("setBannerVisibility", activity, targetBannerView, isVisible);
				}
				
				return true;
			}

			return false;
		}

		private static void removeAllBannerTask()
		{
			// Runs on the UI thread while Unity's thread may add or look up banners, so the map is
			// locked throughout.
			lock (mAndroidMadBannerMap)
			{
				foreach (var item in mAndroidMadBannerMap)
				{
					MadLog("  |- remove banner id : " + item.Key);

					// Assumes every banner is still attached; a banner already removed from its parent
					// yields a null getParent and the call on it fails, leaving the map uncleared.
					item.Value.Call<AndroidJavaObject>("getParent").Call("removeView", item.Value);
				}

				// Cleared only after every view is detached, so ids stay valid for
				// setMadBannerVisibility until removal has run.
				mAndroidMadBannerMap.Clear();
			}
		}

		/// <summary>
		/// Removes all mad banner
		/// </summary>
		/// <returns><c>true</c>, if mad banner was removed, <c>false</c> otherwise.</returns>
		public static bool removeAllMadBanner()
		{
			MadLog(">> removeAllMadBanner");
			if (mIsInit == false)
			{
				// ex) CSharp -> call init() before call Mad101_SDK.removeAllMadBanner()
				MadLog("removeAllMadBanner >> before init Mad101_SDK");
		  		return false;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// Android views may only be detached on the UI thread, so the removal is
					// posted there; this method returns true before the banners are actually gone,
					// and the map is cleared later on that thread.
					activity.Call("runOnUiThread", new AndroidJavaRunnable(Mad101_SDK.removeAllBannerTask));
				}

				MadLog("removeAllMadBanner >>");
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// reload target banner
		/// </summary>
		/// <param name="id">Target banner unique id</param>
		/// <returns><c>true</c>, if mad banner was reloaded, <c>false</c> otherwise.</returns>
		public static bool reloadMadBanner(ulong id)
		{
			MadLog(">> reloadMadBanner");
			if (mIsInit == false)
			{
				// ex) CSharp -> call init() before call Mad101_SDK.reloadMadBanner()
				MadLog("reloadMadBanner >> before init Mad101_SDK");
		  		return false;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaObject targetBannerView = null;
				try
				{
					lock (mAndroidMadBannerMap) targetBannerView = mAndroidMadBannerMap[id];
				}
				catch (KeyNotFoundException e)
				{
					MadLog("reloadMadBanner >> not found target banner object");
					MadLog(e.StackTrace);
					return false;
				}

				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					MadLog("reloadMadBanner >> banner id : " + id);
					targetBannerView.Call("loadAd");
				}

				return true;
			}

			MadLog("reloadMadBanner >> not supported OS");
			return false;
		}
		
		/// <summary>
		/// show Mad Video Ad
		/// </summary>
		/// <returns>status</returns>
		public static int showMadVideoAd()
		{
			// ex) CSharp -> call init() before call Mad101_SDK.showMadVideoAd()
			if (mIsInit == false)
			{
				// 4002 means "init not called" and 9000 below means "not Android"; other values
				// are the code the Java result reports, so callers share one code space with the
				// native side.
				return 4002;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// The Java result object is not disposed; only the manager, player and
					// activity wrappers are released by the using blocks.
					return mad.CallStatic<AndroidJavaObject>("showVideoAd", activity).Call<int>("getCode");
				}
			}

			return 9000;	// not support platform
		}
		
		/// <summary>
		/// show Mad Full Banner
		/// </summary>
		/// <returns>status</returns>
		public static int showMadFullBanner()
		{
			// ex) CSharp -> call init() before call Mad101_SDK.showMadFullBanner()
			if (mIsInit == false)
			{
				return 4002;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					return mad.CallStatic<AndroidJavaObject>("showFullBanner", activity).Call<int>("getCode");
				}
			}

			return 9000;	// not support platform
		}

		/// <summary>
		/// Send app life cycle log statistics START
		/// </summary>
		/// <returns><c>true</c> if successfully</returns>
		public static bool sendAppLifeCycleLogStart()
		{
			MadLog("sendAppLifeCycleLogStart");
			// Lifecycle notices do not require init and may be sent before it.
			if (Application.platform == RuntimePlatform.Android)
			{
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				{
					return mad.CallStatic<bool>("onAppLifeCycleStart");
				}
			}

			return false;
		}

		/// <summary>
		/// Send app life cycle log statistics PAUSE
		/// </summary>
		/// <returns><c>true</c> if successfully</returns>
		public static bool sendAppLifeCycleLogPause()
		{
			MadLog("sendAppLifeCycleLogPause");
			if (Application.platform == RuntimePlatform.Android)
			{
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				{
					return mad.CallStatic<bool>("onAppLifeCyclePause");
				}
			}

			return false;
			
		}

		/// <summary>
		/// Send app life cycle log statistics EXIT
		/// </summary>
		/// <returns><c>true</c> if successfully</returns>
		public static bool sendAppLifeCycleLogExit()
		{
			MadLog("sendAppLifeCycleLogExit");
			if (Application.platform == RuntimePlatform.Android)
			{
				using (var mad = new AndroidJavaClass("com.renvidex.libad.MadAdManager"))
				{
					return mad.CallStatic<bool>("onAppLifeCycleExit");
				}
			}

			return false;
		}

		/// <summary>
		/// Logging is off unless debugable is set to true; nothing else is affected by that flag.
		/// </summary>
		private static void MadLog(string msg)
		{
			if (mIsDebugable == true)
			{
				Debug.Log("[Mad101_SDK] " + msg);
			}
		}
	}
}
