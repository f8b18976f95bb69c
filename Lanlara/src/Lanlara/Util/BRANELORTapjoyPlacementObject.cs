/*
 * Wraps a single Tapjoy placement. Start waits for the Tapjoy connection, creates the placement
 * once, and requests content. Tapjoy's static events reach every instance, so each handler acts
 * only when the event's placement is this one. Dismissing shown content raises OnContentsHide and
 * requests the next content, and isShowed limits video completion to the placement that showed.
 */
using UnityEngine;
using System.Collections;
using TapjoyUnity;
using Lanlara.Util;
    namespace Lanlara.Util
    {
        public class BRANELORTapjoyPlacementObject: PlacementBase {
            public string tapjoy_placement_id;
            /// <summary>
            /// Null until Start creates it after connecting; isReady returns false while it is
            /// null.
            /// </summary>
            TJPlacement placement;

            public override event System.Action<PlacementBase> OnContentsShow;

            public override event System.Action<PlacementBase> OnContentsHide;

            public override event System.Action<PlacementBase> OnVideoComplete;

            /// <summary>
            /// Subscribing to static events here and unsubscribing in OnDisable keeps one
            /// subscription per enabled instance.
            /// </summary>
            void OnEnable ()
            {
                TJPlacement.OnRequestSuccess += TJPlacement_OnRequestSuccess;
                TJPlacement.OnContentReady += TJPlacement_OnContentReady;
                TJPlacement.OnContentShow += TJPlacement_OnContentShow;
                TJPlacement.OnContentDismiss += TJPlacement_OnContentDismiss;
                TJPlacement.OnRequestFailure += TJPlacement_OnRequestFailure;
                OS_PlayerData.OnPlayerDataUpdated += OS_Player_onPlayerUpdated;
                Tapjoy.OnVideoComplete += Tapjoy_OnVideoComplete;
				base.OnEnable ();
				
            }

            void Tapjoy_OnVideoComplete ()
            {
                // Tapjoy raises video completion globally, so only the placement that last showed
                // content passes it on; isShowed is cleared when show finds nothing ready or the
                // content is dismissed.
                if(!isShowed){
                    return;
                }
                print("tapjoy video complete");
                if (OnVideoComplete != null) {
                    OnVideoComplete (this);
                }
            }
		
            /// <summary>
            /// Sets requestLoaded to true just as the success handler does. No retry is started
            /// here; the next request only follows a dismiss.
            /// </summary>
            void TJPlacement_OnRequestFailure (TJPlacement placement, string error)
            {
                if (placement == this.placement) {
                    requestLoaded = true;
                    print ("BRANELOR_Ads : TJPlacement_OnRequestFailure :" + tapjoy_placement_id +" : "+error);
                }
            }
			
			
            /// <summary>
            /// Raises the hide event before clearing isShowed and requesting fresh content for the
            /// next show.
            /// </summary>
            void TJPlacement_OnContentDismiss (TJPlacement placement)
            {
                if (this.placement == placement) {
					if (OnContentsHide != null) {
						OnContentsHide(this);
					}
                    isShowed = false;
                    request ();
                }
            }

            void TJPlacement_OnContentShow (TJPlacement placement)
            {
                if (this.placement == placement) {
					if (OnContentsShow != null) {
						OnContentsShow(this);
					}
                }
            }

            void TJPlacement_OnContentReady (TJPlacement placement)
            {
                if (placement == this.placement) {
                    print ("BRANELOR_Ads : : TJPlacement_OnContentReady :" + tapjoy_placement_id + " IsContentReady:" + placement.IsContentReady () + " isContentsAvailable" + placement.IsContentAvailable ());
                }
            }

            void TJPlacement_OnRequestSuccess (TJPlacement placement)
            {
                if (placement == this.placement) {
                    print ("BRANELOR_Ads : : TJPlacement_OnRequestSuccess :" + tapjoy_placement_id + " IsContentReady:" + placement.IsContentReady () + " isContentsAvailable" + placement.IsContentAvailable ()); 
                    requestLoaded = true;
                }
            }
		
            /// <summary>
            /// Runs as a coroutine. When the id is empty it stops at once. Otherwise it polls once
            /// per frame until Tapjoy connects, and creates the placement only if none exists yet.
            /// </summary>
            IEnumerator Start ()
            {
                if (tapjoy_placement_id != string.Empty) {
                    while (!Tapjoy.IsConnected) {
                        yield return null;
                    }
				
                    if (placement == null) {
                        print ("tapjoy create placement: " + tapjoy_placement_id);
                        placement = TJPlacement.CreatePlacement (tapjoy_placement_id);
                    }
				
                    preparePlacement ();
                }
            }

            void preparePlacement ()
            {
                if (tapjoy_placement_id != string.Empty) {
                    request ();
                } else {
                    Debug.LogWarning ("BRANELOR_Ads : Tapjoy placement id is empty");
                }
            }
		
            void OS_Player_onPlayerUpdated ()
            {
            }
		
            void OnDisable ()
            {
                TJPlacement.OnRequestSuccess -= TJPlacement_OnRequestSuccess;
                TJPlacement.OnContentReady -= TJPlacement_OnContentReady;
                TJPlacement.OnContentShow -= TJPlacement_OnContentShow;
                TJPlacement.OnContentDismiss -= TJPlacement_OnContentDismiss;
                TJPlacement.OnRequestFailure -= TJPlacement_OnRequestFailure;
                OS_PlayerData.OnPlayerDataUpdated -= OS_Player_onPlayerUpdated;
                Tapjoy.OnVideoComplete -= Tapjoy_OnVideoComplete;
				base.OnDisable ();
            }
		
            /// <summary>
            /// Requests only when no content is ready yet, so already loaded content is not asked
            /// for again. It expects placement to have been created by Start.
            /// </summary>
            void request ()
            {
                if (!isReady ()) {
                    requestLoaded = false;
                    print ("BRANELOR_Ads : : request :" + tapjoy_placement_id);
                    placement.RequestContent ();
                }           
            }

            /// <summary>
            /// Queries the SDK on every call and logs the result each time.
            /// </summary>
            public override bool isReady ()
            {
                if (placement == null) {
                    return false;
                }

                var isReady = placement.IsContentReady ();

                print ("BRANELOR_Ads : BRANELORTapjoyPlacementObject isReady:" + isReady + " :" + tapjoy_placement_id); 

                return isReady;
            }

            /// <summary>
            /// Skippable when the weight is 0, or when nothing is ready. For example, weight 1.5
            /// with no loaded content gives true.
            /// </summary>
            public override bool canSkip ()
            {
                return (weight == 0 || !isReady ());
            }
			
            /// <summary>
            /// Expects Start to have created placement. On success it sets isShowed, so the next
            /// Tapjoy video completion is passed on by this instance.
            /// </summary>
            public override bool show ()
            {                 
                print ("BRANELOR_Ads : : try to show:" + tapjoy_placement_id);
                if (placement.IsContentReady ()) {
                    print ("BRANELOR_Ads : : show");
                    placement.ShowContent ();
                    requestLoaded = false;
                    isShowed = true;
                    return true;
                } else {
                    print ("BRANELOR_Ads : : not ready " + tapjoy_placement_id);
                    isShowed = false;
                    return false;
                }
            }
		
            /// <summary>
            /// Does nothing; shown content ends through the dismiss event instead.
            /// </summary>
            public override void hide ()
            {
            }
        }
}
