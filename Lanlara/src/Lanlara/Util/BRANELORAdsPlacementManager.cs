/*
 * Finds the placement components among its children, subscribes to their show, hide and
 * video-complete events, and initializes the enabled ad networks at Awake. Callers pick an ad by
 * placement id: show collects the ready placements sharing that id and picks one at random in
 * proportion to weight, and showForVideo also remembers the chosen placement and a callback that
 * its video-complete event runs. WaitAndShow polls for a ready placement for up to 200 frames
 * before the same weighted pick, and reports the end through a stored callback either at once or
 * when the opened placement raises its hide event.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using Lanlara;
using Lanlara.Util;
using Prime31;
using DorroRix;
using IndieStarUnity;

namespace Lanlara.Util
{
public class BRANELORAdsPlacementManager : MonoSingletonBase<BRANELORAdsPlacementManager>
{
    public string admob_test_id;
    public bool admob_test_mode;
     
    public bool useAdColony;
    public string addColony_add_id_android;
    public string addColony_add_id_ios;

    public string unityAds_app_id_android;
    public string unityAds_app_id_ios;
   
    public bool useTnk;
    public string tnk_app_id_android;
    public string tnk_app_id_ios;
   
    public bool useMad;
	public bool useIndieStar;
    public string mad_app_id_android;
    public string mad_app_id_ios;
    /// <summary>
    /// Set in Awake from the current screen orientation and passed to the MAD init, so the
    /// serialized value is overwritten.
    /// </summary>
    public bool isPortrait = false;

    public bool useVungle;
    public string vungle_app_id_android;
    public string vungle_app_id_ios;
     
    /// <summary>
    /// Returns the Android id regardless of platform; initTnkAds uses it to start the Tnk plugin.
    /// </summary>
    public string TnkAppId {
        get { 
            return tnk_app_id_android;
        }
    }

    /// <summary>
    /// Filled in Awake from child components; show, hide and the pick in WaitAndShow walk it in
    /// this order, which decides which weight band each placement covers.
    /// </summary>
    public PlacementBase[] placements;
    /// <summary>
    /// The placement WaitAndShow opened; the hide handler clears it, and a null value at the end of
    /// WaitAndShow means nothing opened.
    /// </summary>
    PlacementBase opendPlacementBase;

    /// <summary>
    /// Passes the id to Tapjoy and Tnk only outside the editor and only while a login session is
    /// active; otherwise the call does nothing.
    /// </summary>
    public void setUserId (string uid)
    {
        if (!BRANELORSysUtil.isEditor () && OS_LoginManager.instance.HasActiveSession) {
            print ("BRANELORAds : set User ID : " + uid);
            TapjoyUnity.Tapjoy.SetUserID (uid);
            TapjoyUnity.Tapjoy.SetUserLevel (OS_Player.instance.getPlayerLevel ());
            TnkAd.Plugin.Instance.setUserName (uid);
        }
    }

    void OnEnable ()
    {
    }

    void OnDisable ()
    {
    }

    /// <summary>
    /// Calls run only on placements not flagged autoStart; autoStart ones are skipped here.
    /// </summary>
    public void run ()
    {
        foreach (PlacementBase p in placements) {
            if (!p.autoStart) {
                p.run ();
            }
        }
    }

    // Use this for initialization
    void Awake ()
    {
        // base.Awake sets up the singleton before anything else touches instance.
        base.Awake ();//make it child class singleton
        // Keeps the manager across scene loads, so the event subscriptions below last for the
        // whole session.
        DontDestroyOnLoad (this);
        
        // Subscriptions happen once here; placements added under this object after Awake are never
        // subscribed.
        placements = GetComponentsInChildren<PlacementBase> ();
        foreach (PlacementBase p in placements) {
            p.OnContentsShow += PlacementBase_OnContentsShow;
            p.OnContentsHide += PlacementBase_OnContentsHide;
            p.OnVideoComplete += PlacementBase_OnVideoComplete;
        } 
        

        // Only Portrait counts; PortraitUpsideDown and the landscape orientations all give false.
        if (Screen.orientation == ScreenOrientation.Portrait) {
            isPortrait = true;
        } else {
            isPortrait = false;
        }

        // Unity Ads is initialized unconditionally; the other networks depend on their use flags.
        initUnityAds ();

        if (useTnk) {
            initTnkAds ();
        }                   

        if (useAdColony) {
            initAdColony ();
        }
     
        if (useMad) {
            initMad ();
        }

        if (useVungle) {
            initVungle ();       
        }
    }

    void Start ()
    {   
     
        if (useIndieStar) {
            initIndieStar ();           
        }
       
    }
    public bool needToCallGameResultPlacement ()
    {
        return GameProgressManager.GetInstance ().isLivedVersion ();
    }
    void initVungle ()
    {
        Vungle.init (vungle_app_id_android, vungle_app_id_ios, string.Empty);    
    }

    void initMad ()
    {
        MadPigHelper.initMAD (mad_app_id_android, isPortrait);
        print ("BRANELORAds : MAD : init : " + mad_app_id_android);
    }

    void initTnkAds ()
    {   
        print ("BRANELOR_Ads : initTnkAds");

        // The lookup keeps a repeated call from creating duplicate handlers; if any handler
        // already exists, none of the three is created.
        BRANELORTnkEventHandler oldEventHandler = (BRANELORTnkEventHandler)FindObjectOfType (typeof(BRANELORTnkEventHandler));
        if (oldEventHandler == null) {
        
            print ("BRANELOR_Ads : create new tnk event handler");

            // Each handler gets the same string as handlerName and as its GameObject name; the
            // three handlers cover the interstitial, video and in-house interstitial types.
            string interstitialEventHandlerName = "tnk_event_handler_interstitial";
            BRANELORTnkEventHandler interstitialEventHandler = new GameObject (interstitialEventHandlerName).AddComponent<BRANELORTnkEventHandler> ();
            interstitialEventHandler.handlerName = interstitialEventHandlerName;
            interstitialEventHandler.gameObject.name = interstitialEventHandlerName;
            interstitialEventHandler.adsType = BRANELORTnkPlacementObject.ADS_TYPE.interstial;
        
            string videoEventHandlerName = "tnk_event_handler_video";
            BRANELORTnkEventHandler videoEventHandler = new GameObject (videoEventHandlerName).AddComponent<BRANELORTnkEventHandler> ();
            videoEventHandler.handlerName = videoEventHandlerName;
            videoEventHandler.gameObject.name = videoEventHandlerName;
            videoEventHandler.adsType = BRANELORTnkPlacementObject.ADS_TYPE.video;   

            string inHouseEventHandlerName = "tnk_event_handler_inhouse_interstitial";
            BRANELORTnkEventHandler inHouseEventHandler = new GameObject (inHouseEventHandlerName).AddComponent<BRANELORTnkEventHandler> ();
            inHouseEventHandler.handlerName = inHouseEventHandlerName;
            inHouseEventHandler.gameObject.name = inHouseEventHandlerName;
            inHouseEventHandler.adsType = BRANELORTnkPlacementObject.ADS_TYPE.inhouse_interstitial;
        
        }

        // The native Tnk plugin is started only outside the editor.
        if (!BRANELORSysUtil.isEditor ()) {
            print ("tnk app id:" + TnkAppId); 
            TnkAd.Plugin.Instance.initInstance (TnkAppId);
            TnkAd.Plugin.Instance.applicationStarted ();
        }
    
        
    }

    void initIndieStar ()
    {
        IndieStarForAOS.instance.StartIndieStar (
				"YOUR_INDIESTAR_KEY", "com.briravio.btth");        
    }

    void initUnityAds ()
    {
        // Test mode is fixed to false, and the Android app id is used whatever the platform.
        bool testMode = false;


        // When Advertisement.isSupported is false, Unity Ads is not initialized at all.
        if (UnityEngine.Advertisements.Advertisement.isSupported) {
            print ("BRANELOR_Ads :UnityAds : init:" + unityAds_app_id_android + " testmode:" + testMode);
            UnityEngine.Advertisements.Advertisement.Initialize (unityAds_app_id_android, testMode);
        } else {
            print ("BRANELOR_Ads :UnityAds: ads is not supported");
        }
    }

    void initAdColony ()
    {
        // Builds the AdColony version string from the client version and a fixed store name.
        string version = string.Format ("version:{0},store{1}", 
                                OS_ClientVersion.instance.ClientVersion, 
                                "google");
    
        // Collects distinct non-empty AdColony zone ids from child placement objects; for example
        // ids A, A, empty, B yield [A, B].
        List<string> zones = new List<string> ();
        BRANELORAdColonyPlacementObject[] adColonyPlacementObjects = 
                            GetComponentsInChildren<BRANELORAdColonyPlacementObject> ();
    
        foreach (BRANELORAdColonyPlacementObject p in adColonyPlacementObjects) {
            if (!string.IsNullOrEmpty (p.adcolony_placement_id) && 
                    !zones.Contains (p.adcolony_placement_id)) {
                zones.Add (p.adcolony_placement_id);    
            }
        }

        foreach (string s in zones) {
            print ("ad colony zones:" + s);
        }
        print ("ad colony ver:" + version);
        print ("ad colony add id:" + addColony_add_id_android);     
        // AdColony is configured only when at least one zone and an Android app id exist;
        // otherwise it stays unconfigured.
        if (zones.Count > 0 && !string.IsNullOrEmpty (addColony_add_id_android)) {
            print ("ad colony init");
            AdColony.Configure (version, addColony_add_id_android, zones.ToArray ());   
        }       

    }
           
    /// <summary>
    /// Returns the placement it picked, or null when no ready placement with this id was picked.
    /// </summary>
    public PlacementBase show (string placement_id, bool showToast = false)
    {
        print ("BRANELOR_Ads: open placement:" + placement_id);           
        PlacementBase p = null;    
        float weightSum = 0;
        List<PlacementBase> readyPlacments = new List<PlacementBase> ();
        // Every placement with the id is reset and notified of the request, even ones not ready;
        // only ready ones enter the weighted pool.
        foreach (PlacementBase p1 in placements) {
            if (p1.PlacementID.Equals (placement_id)) {
                p1.isShowed = false;
                p1.onPlacementRequested ();
            }
            if (p1.PlacementID.Equals (placement_id) && p1.isReady ()) {
                readyPlacments.Add (p1);
                weightSum += p1.weight;
                print (p1.name + " assigned weight:" + p1.weight + " -> " + weightSum);
            }
        } 
             
        print ("BRANELOR_Ads: open placement: weightSUm" + weightSum + ":" + placement_id);
        print ("BRANELOR_Ads: open placement: readyPlacments.Count:" + readyPlacments.Count + ":" + placement_id);

        // Weighted pick: a random point from 0 to weightSum is compared with running sums.
        // Example: weights 1 and 3 give sum 4; randomval 2.5 is not under 1 but is under 4, so the
        // second placement wins, as it does three times in four. An empty pool or all-zero weights
        // leave matchIdx at -1.
        float randomval = UnityEngine.Random.value * weightSum;
        float val = 0;
        int matchIdx = -1;
        for (int idx = 0; idx < readyPlacments.Count; idx++) {
            val += readyPlacments [idx].weight;

            print ("randomval:" + randomval);
            print ("val: " + val);
            if (randomval < val) {
                matchIdx = idx;
                print ("match palcement show: " + matchIdx + " " + readyPlacments [matchIdx].PlacementGUID);
                p = readyPlacments [idx];                                                              
                // The bool returned by the placement's show is not checked, so p is returned even
                // when that show returned false.
                readyPlacments [idx].show ();
                break;
            }
        }

        if (matchIdx == -1) {    
            print ("no match found:" + placement_id);
        }

        // The toast appears only when the caller asked for it and nothing was picked.
        if (showToast && matchIdx == -1) {        
            LanteZoManager.instance.simpleToast("NO_ADS_AVAILBLE");          
        }
        return p;
    }
    /// <summary>
    /// Simulates cnt weighted picks for an id, ignoring readiness, and prints how often each
    /// placement won as a percent of cnt; it also refills placements from the children.
    /// </summary>
    public void test (string placement_id, int cnt)
    {
        placements = GetComponentsInChildren<PlacementBase> ();
        float weightSum = 0;
        List<PlacementBase> readyPlacments = new List<PlacementBase> ();
        foreach (PlacementBase p1 in placements) {
            
            if (p1.PlacementID.Equals (placement_id)) {
                readyPlacments.Add (p1);
                weightSum += p1.weight;
            }
        } 
        int[] matchCnt = new int[readyPlacments.Count];
     
        for (int i = 0; i < cnt; i++) {
            float randomval = UnityEngine.Random.value * weightSum;
            float val = 0;
            int matchIdx = -1;
            for (int idx = 0; idx < readyPlacments.Count; idx++) {
                val += readyPlacments [idx].weight;
                if (randomval < val) {
                    matchIdx = idx;
                    matchCnt [matchIdx] += 1;
                    print ("match palcement show: " + matchIdx + " " + readyPlacments [matchIdx].PlacementGUID);
                    break;
                }
            }
               
        }

        for (int i = 0; i < matchCnt.Length; i++) {
            print (string.Format ("match:{0}  total{1} percent{2}", i, matchCnt [i], (float)matchCnt [i] * 100 / cnt));   
        }
    }
    /// <summary>
    /// Hides only the first placement whose id matches, in array order; later ones with the same id
    /// are left alone.
    /// </summary>
    public void hide (string placement_id)
    {
        print ("BRANELOR_Ads: open placement:" + placement_id);           
        foreach (PlacementBase p in placements) {
          if (p.PlacementID.Equals (placement_id)) {
                                               
                print ("BRANELOR_Ads: found match:" + p.gameObject.name);

                p.hide ();

                break;
            }
        }
    }

    /// <summary>
    /// Fisher-Yates shuffle: each slot t swaps with a random slot from t to the end (Range's int
    /// upper bound is exclusive), which changes which weight band each placement covers in show.
    /// </summary>
    void reshuffle ()
    {
        for (int t = 0; t < placements.Length; t++) {
            PlacementBase tmp = placements [t];
            int r = UnityEngine.Random.Range (t, placements.Length);
            placements [t] = placements [r];
            placements [r] = tmp;
        }

    }

    /// <summary>
    /// Stores the finish callback first, because the hide handler calls it later when the opened
    /// placement closes.
    /// </summary>
    public IEnumerator WaitAndShow (string placementID, Action appLaunchAdsFinishCallBack)
    {
        _appLaunchAdsFinishCallBack = appLaunchAdsFinishCallBack;
        print ("BRANELOR_Ads: WaitAndShow:" + placementID);
        List<PlacementBase> readyPlacments = new List<PlacementBase> ();
        // Unlike show, this reads the children directly and leaves out placements whose canSkip is
        // true, such as zero-weight Unity Ads and Vungle placements.
        foreach (PlacementBase p1 in GetComponentsInChildren<PlacementBase> ()) {
            if (p1.PlacementID.Equals (placementID) && !p1.canSkip()) {
                     print("add :"+p1.gameObject.name);     
                p1.onPlacementRequested();
                readyPlacments.Add (p1);
            }
        }
        
        print ("BRANELOR_Ads : p:" + readyPlacments.Count);
        bool pass = false;
        int inloopCnt = 0;
        if (readyPlacments.Count > 0) {
            // Polls once per frame, for at most 200 frames, until any candidate is both loaded and
            // ready; the break only leaves the foreach, and pass ends the do-while.
            do {
                foreach (PlacementBase p in readyPlacments) {
                    if (inloopCnt == 0) {
                        print (p.gameObject.name + " requestLoaded:" + p.requestLoaded);
                    }
                    if (p.requestLoaded && p.isReady ()) {
                        pass = true;
                        break;
                    }
                }    
                inloopCnt += 1;
                yield return null;
            } while (inloopCnt < 200 && !pass);

            // The pick below uses the placements array and readiness alone, so canSkip and
            // requestLoaded do not apply; a ready zero-weight placement enters the pool but cannot
            // win.
            float weightSum = 0;
            List<PlacementBase> _readyPlacments = new List<PlacementBase> ();
            foreach (PlacementBase p1 in placements) {
                if (p1.PlacementID.Equals (placementID) && p1.isReady ()) {
                    _readyPlacments.Add (p1);
                    weightSum += p1.weight;
                }
            } 
            print ("BRANELOR_Ads: open placement: weightSUm" + weightSum + ":" + placementID);
            print ("BRANELOR_Ads: open placement: readyPlacments.Count:" + _readyPlacments.Count.ToString () + ":" + placementID);
                     
            float randomval = UnityEngine.Random.value * weightSum;
            float val = 0;
            int matchIdx = -1;
          
            for (int idx = 0; idx < _readyPlacments.Count; idx++) {
                val += _readyPlacments [idx].weight;

                print ("BRANELOR_Ads:  randomval:" + randomval);
                print ("BRANELOR_Ads:  val: " + val);
                if (randomval < val) {
                    matchIdx = idx;
                    print ("match palcement show: " + matchIdx + " " + _readyPlacments [matchIdx].PlacementGUID);
                    print ("readyPlacment #" + _readyPlacments.Count);
                    print ("open at:" + idx);
                    _readyPlacments [idx].show ();
                    // Remembering the opened placement lets the hide handler match it and run the
                    // finish callback.
                    this.opendPlacementBase = _readyPlacments [idx];

                    break;
                }
            }

            if (matchIdx == -1) {    
                print ("no match found:" + placementID);
            }      
        }
           
      // When nothing was opened (no candidates, or no placement picked after the wait), the
      // callback runs immediately instead of waiting for a hide event.
      if (this.opendPlacementBase == null) {
           appLaunchAdsFinishCallBack ();
      } 
           
    }
#region event handlers

    /// <summary>
    /// Acts only for the placement WaitAndShow opened; it clears that reference before running the
    /// stored callback, so a repeated hide event does nothing.
    /// </summary>
    void PlacementBase_OnContentsHide (PlacementBase obj)
    {
        if (opendPlacementBase != null && opendPlacementBase == obj) {
            print ("PlacementBase_OnContentsHide : " + obj.name + " opendPlacementBase:" + opendPlacementBase.gameObject.name);
            opendPlacementBase = null;
            _appLaunchAdsFinishCallBack ();
        }
    }

    void PlacementBase_OnContentsShow (PlacementBase obj)
    {
    }
#endregion
#region video ads API

    /// <summary>
    /// Set by showForVideo and replaced by each call whose show returns a placement; a null result
    /// leaves the previous pair in place.
    /// </summary>
    Action _videoFinishedAction;
    PlacementBase _videoShowPlacement;

    /// <summary>
    /// feedbackAlert is passed on as show's showToast flag.
    /// </summary>
    public void showForVideo (string placement_id, Action videoFinishedAction, bool feedbackAlert = false)
    {
        PlacementBase p = show (placement_id, feedbackAlert);
               
        if (p != null) {
       
            _videoShowPlacement = p;
            _videoFinishedAction = videoFinishedAction;
        
        }
    }
#endregion
    /// <summary>
    /// Runs the callback only when the completing placement is the one last picked by showForVideo;
    /// completions from other placements are ignored.
    /// </summary>
    void PlacementBase_OnVideoComplete (PlacementBase obj)
    {
		if (obj == _videoShowPlacement && _videoFinishedAction != null) {
						_videoFinishedAction ();		
				}
    }
#region app launch ads
    /// <summary>
    /// Written by WaitAndShow and read both by the hide handler and at the end of WaitAndShow.
    /// </summary>
    Action _appLaunchAdsFinishCallBack;
#endregion
}
}
