/*
 * Wraps a native iOS ad library for Unity so game code can call one static API. Each public method
 * checks that `init` has run and that the player is `RuntimePlatform.IPhonePlayer`, then forwards
 * to a `DllImport("__Internal")` function; on other platforms it only logs and returns a fixed
 * value. `init` passes the native side the name of a hidden helper GameObject, and native events
 * arrive as messages on that object's callback methods. Those callbacks relay each event to static
 * delegate fields the game assigns. All state is static, so there is one configuration per
 * process.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

namespace LanraTor
{
    /// <summary>
    /// Members take consecutive values 0 to 6 and are sent to native code as that raw int, so
    /// reordering or inserting members changes which ad type the native side receives.
    /// </summary>
    public enum AdType : int
    {
        BANNER = 0,
        LARGE_BANNER,
        SMART_BANNER,
        FULL_BANNER_P,
        FULL_BANNER_L,
        VIDEO_P,
        VIDEO_L
    }

    /**
     * AdPositionOption
     */
    public enum AlignOption : int
    {
        TOP = 0, // default
        /// <summary>
        /// Only BOTTOM turns into `isAlignBottom == true`; TOP, or any other int cast to this enum,
        /// aligns the banner at the top.
        /// </summary>
        BOTTOM
    }

    /// <summary>
    /// Public methods are static and share the static fields below. The instance exists only so
    /// native code has a Unity object to send its event messages to.
    /// </summary>
    public class Mad101_SDK : MonoBehaviour
    {
        /**
         * The Mad101_SDK App ID
         **/
        static string mAppId;
        /// <summary>
        /// Set once by `init` and never reset, so every guard below stays open for the rest of the
        /// process after the first `init` call.
        /// </summary>
        static bool mIsInit = false;
        static bool mIsDebugable = false;

        /// <summary>
        /// In these delegates, the string arguments are passed through as received from native
        /// code. The C# side never parses or checks them.
        /// </summary>
        public delegate void onClickAdDelegate (string adType);

        public delegate void onCloseFullBannerDelegate ();

        public delegate void onCloseVideoAdDelegate ();

        public delegate void onFailToInitDelegate (string errMsg);

        public delegate void onFailToReceiveAdDelegate (string errMsg);

        public delegate void onInitDelegate (string adType);

        public delegate void onReceiveAdDelegate (string adType);

        public delegate void onShowAdDelegate (string adType);

        /// <summary>
        /// Resolved from the app binary itself at link time. Every call site below sits behind an
        /// `IPhonePlayer` check, so these are never called in the editor or on other platforms.
        /// </summary>
        [DllImport ("__Internal")]
        static extern void initMad (string appId,string gameObjectName);

        /// <summary>
        /// Returns the id that `setMadBannerVisibility`, `reloadMadBanner` and `removeBanner` take
        /// to address one banner.
        /// </summary>
        [DllImport ("__Internal")]
        static extern ulong addAlignedMadBanner (int adType, bool isAlignBottom);

        [DllImport ("__Internal")]
        static extern ulong addMadBanner (int adType, float x, float y, float width, float height);

        [DllImport ("__Internal")]
        static extern bool removeBanner (ulong bannerId);
        [DllImport ("__Internal")]
        static extern bool removeAllBanner ();
        [DllImport ("__Internal")]
        static extern bool setVisibleBanner (ulong bannerId, bool isShow);
        [DllImport ("__Internal")]
        static extern bool forceLoadBanner (ulong bannerId);

        [DllImport ("__Internal")]
        static extern bool prepareFullBanner (bool isPortrait);
        [DllImport ("__Internal")]
        static extern int showFullBanner ();

        [DllImport ("__Internal")]
        static extern bool prepareVideoAd (bool isPortrait);
        [DllImport ("__Internal")]
        static extern int showVideoAd ();

        [DllImport ("__Internal")]
        static extern bool onAppLifeCycleStart ();
        [DllImport ("__Internal")]
        static extern bool onAppLifeCyclePause ();
        [DllImport ("__Internal")]
        static extern bool onAppLifeCycleExit ();


        /**
         * Mad101_SDK debugable, default false
         */
        public static bool debugable {
            set {
                mIsDebugable = value;
            }
            get {
                return mIsDebugable;
            }
        }

        /**
         * SharedInstance
         */
        static Mad101_SDK mSharedInstance;
        
        /// <summary>
        /// Creating this lazily on first use means no scene has to contain the component. It is
        /// first touched from `init`, whose `initMad` call reads its GameObject name.
        /// </summary>
        static Mad101_SDK SharedInstance {
            get {
                if (mSharedInstance == null) {
                    // FindObjectOfType is used first so a Mad101_SDK placed in a scene is reused
                    // and no second helper object is made.
                    mSharedInstance = (Mad101_SDK)FindObjectOfType (typeof(Mad101_SDK));
                }
                
                // Object not found, creating it
                if (mSharedInstance == null) {
                    GameObject singleton = new GameObject ();
                    // Hidden from the Hierarchy and Inspector so the helper does not clutter the
                    // editor while the game runs.
                    singleton.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                    mSharedInstance = singleton.AddComponent<Mad101_SDK> ();
                    // The name is set after `AddComponent` but before `init` reads it. If a
                    // Mad101_SDK already sits in the scene, that object's own name is sent to
                    // native code instead, and it is not marked DontDestroyOnLoad.
                    singleton.name = "Mad101HelperObject";
                    // Keeps the callback target alive across scene loads. Otherwise native
                    // messages sent after a scene change would have no object to reach.
                    DontDestroyOnLoad (singleton);
                }
                return mSharedInstance;
            }
        }

        /**
         * Delegate callbacks
         */
        public static onInitDelegate onInit;
        public static onReceiveAdDelegate onReceiveAd;
        public static onShowAdDelegate onShowAd;
        public static onClickAdDelegate onClickAd;
        public static onCloseFullBannerDelegate onCloseFullBanner;
        public static onCloseVideoAdDelegate onCloseVideoAd;
        public static onFailToInitDelegate onFailToInit;
        public static onFailToReceiveAdDelegate onFailToReceiveAd;

        /**
         * Mad Public Method
         */
        public static bool init (string appId)
        {
            MadLog (">> init");
            
            // A second call returns false without touching native code, even if the first one is
            // later reported as failed through `onFailToInit`.
            if (mIsInit) {
                MadLog ("init >> already init");
                return false;
            }

            mAppId = appId;
            // This is set before the platform check. In the editor, `init` still returns true and
            // unlocks the banner methods, which then return 0 or false.
            mIsInit = true;

            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // Reading `SharedInstance` here creates the helper object if needed, so its name
                // is ready before native code receives it.
                initMad (mAppId,SharedInstance.gameObject.name);
            }
            
            MadLog ("init >>");
            
            return true;
        }

        /**
         * init Full Banner
         */
        public static bool initFullBanner (bool isPortrait)
        {
            MadLog (">> initFullBanner");
            
            // This check uses `mAppId`, not `mIsInit`. Example: after `init(null)`, `mIsInit` is
            // true but this method still returns false.
            if (mAppId == null) {
                MadLog ("initFullBanner >> before init Mad101_SDK");
                return false;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                MadLog ("initFullBanner >>");
                return prepareFullBanner(isPortrait);
            } else {
                MadLog ("initFullBanner >> not supported OS");
            }
            
            // Off iOS this returns true, while the banner methods return 0 or false. Callers
            // cannot use the result to detect an unsupported platform.
            return true;
        }

        /**
         * init Video
         */
        public static bool initVideoAd (bool isPortrait)
        {
            MadLog (">> initVideoAd");
            
            if (mAppId == null) {
                MadLog ("initFullBanner >> before init Mad101_SDK");
                return false;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                MadLog ("initVideoAd >>");
                return prepareVideoAd(isPortrait);
            } else {
                MadLog ("initVideoAd >> not supported OS");
            }
            
            return true;
        }

        /**
         * Add Mad Banner
         */
        public static ulong addMadBanner ()
        {
            // Defaults to a SMART_BANNER docked at the bottom and returns its native id, or 0
            // before `init` or off iOS.
            return addMadBanner (AdType.SMART_BANNER, AlignOption.BOTTOM);
        }

        public static ulong addMadBanner (AdType adType, AlignOption alignOption)
        {
            MadLog (">> addMadBanner");
            
            if (!mIsInit) {
                MadLog ("addMadBanner >> before init Mad101_SDK");
                return 0;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // The native API takes a bool, so the two-value enum is reduced to bottom or
                // not-bottom.
                bool isAlignBottom = alignOption == AlignOption.BOTTOM;
                ulong bannerId = addAlignedMadBanner ((int)adType, isAlignBottom);
                MadLog ("  |- banner id : " + bannerId);
                MadLog ("addMadBanner >>");
                
                return bannerId;
            } else {
                MadLog ("addMadBanner >> not supported OS");
            }
            
            return 0;
        }

        /**
         * AdType.BANNER, AdType.FULL_BANNER_P, AdType.FULL_BANNER_L can use
         */
        public static ulong addMadBanner (AdType adType, Rect rect)
        {
            MadLog (">> addMadBanner");
            
            if (!mIsInit) {
                MadLog ("addMadBanner >> before init Mad101_SDK");
                return 0;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // The Rect fields are passed straight through with no conversion, so they must
                // already be in the coordinate space the native banner API expects.
                ulong bannerId = addMadBanner ((int)adType, rect.x, rect.y, rect.width, rect.height);
                MadLog ("  |- banner id : " + bannerId);
                MadLog ("addMadBanner >>");
                
                return bannerId;
            } else {
                MadLog ("addMadBanner >> not supported OS");
            }
            
            return 0;
        }

        /**
         * addMadBanner() method 실행리턴 값인 bannerId로 배너 숨기기/보이기 
         */
        public static bool setMadBannerVisibility (ulong id, bool isVisible)
        {
            MadLog (">> setMadBannerVisibility");
            
            if (!mIsInit) {
                MadLog ("setMadBannerVisibility >> before init Mad101_SDK");
                return false;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                if (setVisibleBanner (id, isVisible)) {
                    MadLog ("setMadBannerVisibility >> " + isVisible);
                    return true;
                } else {
                    MadLog ("setMadBannerVisibility >> not found target banner object");
                }
            }
            
            // Unlike the other methods, this one returns false off iOS without logging "not
            // supported OS".
            return false;
        }

        /**
         * remove All Banner
         */
        public static bool removeAllMadBanner ()
        {
            MadLog (">> removeAllMadBanner");
            
            if (!mIsInit) {
                MadLog ("removeAllMadBanner >> before init Mad101_SDK");
                return false;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // A false result is logged as "not found". This includes the case where native
                // code had no banners left to remove.
                if (removeAllBanner ()) {
                    MadLog ("removeAllMadBanner >>");
                    return true;
                } else {
                    MadLog ("removeAllMadBanner >> not found target banner object");
                }
            }
            
            return false;
        }

        /*
    	 * addMadBanner() method 실행리턴 값인 bannerId로 배너 강제 로드
    	 */
        public static bool reloadMadBanner (ulong id)
        {
            MadLog (">> reloadMadBanner");
            
            if (!mIsInit) {
                MadLog ("reloadMadBanner >> before init Mad101_SDK");
                return false;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // Passing 0, the id `addMadBanner` returns on failure, reaches native code
                // unchanged, and any false it returns is logged as "not found".
                if (forceLoadBanner (id)) {
                    MadLog ("reloadMadBanner >> banner id : " + id);
                    return true;
                } else {
                    MadLog ("reloadMadBanner >> not found target banner object");
                }
            } else {
                MadLog ("reloadMadBanner >> not supported OS");
            }
            
            return false;
        }

        public static int showMadVideoAd ()
        {
            if (!mIsInit) {
                // 4002 and 9000 are the codes this wrapper itself returns, for "before init" and
                // "not iOS". Any other value comes from native code.
                return 4002;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // The int from native code is returned without mapping, so callers compare against
                // the native result codes directly.
                return showVideoAd ();
            }

            return 9000;
            // 오류 상황
        }

        public static int showMadFullBanner ()
        {
            if (!mIsInit) {
                return 4002;
            }
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return showFullBanner ();
            } 
            
            return 9000;
            // 오류 상황
        }

        /**
         * Message sent to the Unity Object from AppDelegate.mm.
         */
        void OnInitCallback(string type) 
        {
            // No C# code calls these callback methods; native code reaches them by name on the
            // helper object. Their exact spelling is therefore part of the native contract, and
            // renaming one silently stops that event.
            MadLog ("OnInitCallback : " + type);
            
            // The null check means an event with no handler assigned is only logged. Assigned
            // handlers run on whatever thread Unity delivers the message on.
            if (onInit != null) {
                onInit(type);
            }
        }
  
  
        void onFailToInitCallback(string errMsg) 
        {
          MadLog ("onFailToInitCallback : " + errMsg);
          
          if (onFailToInit != null) {
              onFailToInit(errMsg);
          }
        }
  
  
        void onReceiveAdCallback(string type) 
        {
          MadLog ("onReceiveAdCallback : " + type);
          
          if (onReceiveAd != null) {
              onReceiveAd(type);
          }
        }
  
  
        void onShowAdCallback(string type) 
        {
          MadLog ("onShowAdCallback : " + type);
          
          if (onShowAd != null) {
            onShowAd(type);
          }
        }
  
  
        void onClickAdCallback(string type) 
        {
          MadLog ("onclickAdCallback : " + type);
          
          if (onClickAd != null) {
            onClickAd(type);
          }
        }
    

        void onFailToReceiveAdCallback(string errMsg) 
        {
            // `errMsg` is handed to the delegate as received, including null or empty values.
            MadLog ("onFailToReceivAdCallback : " + errMsg);
          
            if (onFailToReceiveAd != null) {
                onFailToReceiveAd(errMsg);
            }
        }
  

        void onCloseFullBannerCallback() 
        {
          // Close events carry no argument, so the game must track for itself which full banner or
          // video was showing.
          MadLog ("onCloseFullBannerCallback" );
          
          if (onCloseFullBanner != null) {
            onCloseFullBanner();
          }
        }
  

        /// <summary>
        /// The method name is spelled `onCloseVideAdCallback`, so native code must send the message
        /// with that exact name.
        /// </summary>
        void onCloseVideAdCallback() 
        {
          MadLog ("onCloseVideAdCallback");
          
          if (onCloseVideoAd != null) {
            onCloseVideoAd();
          }
        }

        /*
         * report the app's lifecycle, you can also call the native side at your *iOS AppDelegate.mm*-

 		 iOS log (AppDelegate) 예)
     
 		 // App 첫 실행시 
       - (void)applicationDidBecomeActive:(UIApplication *)application {
         [Zalravik onAppLifeCycleStart];	
       }

 		 // App 실행 후 홈버튼을 눌러 퍼즈 됐을 때 
       - (void)applicationWillResignActive:(UIApplication *)application {
         [Zalravik onAppLifeCyclePause];	
       }
       
       // App 완전종료시 
       - (void)applicationWillTerminate:(UIApplication *)application {
         [Zalravik onAppLifeCycleExit];	
       }
         */
        public static bool sendAppLifeCycleLogStart ()
        {
            // The lifecycle reports skip the `mIsInit` guard. They reach native code even before
            // `init`, and return false only off iOS.
            MadLog ("sendAppLifeCycleLogStart");
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return onAppLifeCycleStart ();
            } 
            
            return false;
        }

        public static bool sendAppLifeCycleLogPause ()
        {
            MadLog ("sendAppLifeCycleLogPause");
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return onAppLifeCyclePause ();
            } 
            
            return false;
        }

        public static bool sendAppLifeCycleLogExit ()
        {
            MadLog ("sendAppLifeCycleLogExit");
            
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return onAppLifeCycleExit ();
            } 
            
            return false;
        }

        /**
         * Private Method
         */
        static void MadLog (string msg)
        {
            // Logging is off unless `debugable` is set to true. The string is built before this
            // check runs, so callers still pay for the concatenation.
            if (mIsDebugable) {
              Debug.Log ("[Mad101_SDK] " + msg);
            }
        }
    }
}
