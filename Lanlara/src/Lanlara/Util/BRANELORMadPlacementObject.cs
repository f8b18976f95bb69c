#define BRANELOR_MAD
using UnityEngine;
using System.Collections;
using SyvoNix;
using Lanlara.Util;

namespace Lanlara.Util{
#if BRANELOR_MAD
	public class BRANELORMadPlacementObject : PlacementBase {
		public string mad_placement_id;
		public MadPigHelper.AdType adType;
		public MadPigHelper.AlignOption align;
		
		bool _isReady = false;

		
		public float originalWeight;
		public int adjustWeightPerEveryRequestCnt;
		public float targetMatchWeight;
		public bool disableOnMiss;

		public override event System.Action<PlacementBase> OnContentsShow;

		public override event System.Action<PlacementBase> OnContentsHide;

		public override event System.Action<PlacementBase> OnVideoComplete;
        
		void OnEnable(){
			base.OnEnable ();
			Mad101_SDK.onInit += new Mad101_SDK.onInitDelegate(onInitHandler);
			Mad101_SDK.onShowAd += new Mad101_SDK.onShowAdDelegate(onShowAdHandler);
			Mad101_SDK.onCloseFullBanner += new Mad101_SDK.onCloseFullBannerDelegate(onCloseFullBannerHandler);
			Mad101_SDK.onCloseVideoAd += new Mad101_SDK.onCloseVideoAdDelegate(onCloseVideoAdHandler);
			Mad101_SDK.onFailToInit += new Mad101_SDK.onFailToInitDelegate(onFailToInitHandler);
			Mad101_SDK.onFailToReceiveAd += new Mad101_SDK.onFailToReceiveAdDelegate(onFailToReceiveAdHandler);
		}

		public void onInitHandler(string adType) {
			print("BRANELOR MAD onInit");
			Mad101_SDK.sendAppLifeCycleLogStart();
		}

		public void onCloseFullBannerHandler(){
			print ("BRANELOR MAD onCloseFullBannerHandler");
			StartCoroutine (coCotentsHide ());
		}

		public void onCloseVideoAdHandler(){
			print ("BRANELOR MAD onCloseVideoAdHandler");
			StartCoroutine (coCotentsHide ());
		}

		public void onShowAdHandler(string adType) {
			print("BRANELOR MAD onShowAdHandler:"+adType);
			if (OnContentsShow != null) {
				OnContentsShow (this);
			}
		}
		
		public void onFailToInitHandler(string errMsg) {
			print("BRANELOR MAD onFailToInitHandler: "+errMsg);
		}
		
		public void onFailToReceiveAdHandler(string errMsg) {
			print("BRANELOR MAD onFailToReceiveAdHandler: "+errMsg);
			StartCoroutine (coCotentsHide ());
		}

		/// <summary>
		/// mad is too fast to hide ,for geting the Tracking data
		/// </summary>
		/// <returns>The cotents hide.</returns>
		IEnumerator coCotentsHide(){
			yield return new WaitForSeconds(0.5f);
			if (OnContentsHide != null) {
				OnContentsHide (this);
			}
		}

		void OnDisable(){
			base.OnDisable ();
			Mad101_SDK.onInit -= new Mad101_SDK.onInitDelegate(onInitHandler);
			Mad101_SDK.onShowAd -= new Mad101_SDK.onShowAdDelegate(onShowAdHandler);
			Mad101_SDK.onCloseFullBanner -= onCloseFullBannerHandler;
			Mad101_SDK.onCloseVideoAd -= onCloseVideoAdHandler;
			Mad101_SDK.onFailToInit -= new Mad101_SDK.onFailToInitDelegate(onFailToInitHandler);
			Mad101_SDK.onFailToReceiveAd -= new Mad101_SDK.onFailToReceiveAdDelegate(onFailToReceiveAdHandler);
		}
		
		void Start () {		
			preparePlacement ();
		}
		
		void preparePlacement ()
		{
			if(canSendRequest()){
				adjustWeight ();
				_isReady = true;
			}else{
				_isReady = false;
			}
		}
		
		void request(){

		}
		
		public override bool isReady(){
			return _isReady;
		}

		public override bool canSkip ()
		{
			return false;
		}
		
		public override bool show(){
			switch (adType) {
			case MadPigHelper.AdType.BottomBanner:
			case MadPigHelper.AdType.CenterBanner:
			case MadPigHelper.AdType.TopBanner:
				MadPigHelper.showMadBanner(adType,align);
				break;
			case MadPigHelper.AdType.VerticalFullBanner:
			case MadPigHelper.AdType.HorizontalFullBanner:
				MadPigHelper.showMadFullBanner();
				break;
			case MadPigHelper.AdType.VerticalVideoBanner:
			case MadPigHelper.AdType.HorizontalVideoBanner:
				MadPigHelper.showMadVideoAd();
				break;
			default:
				break;
			}
			return true;
		}
		
		public override void hide ()
		{
			MadPigHelper.hideMadBanner();
		}
		
		public override void setWeight (float w)
		{
			print ("BRANELOR MAD placmenet setWeight");
			weight = w;
			originalWeight = weight;
			adjustWeight ();
		}

		public override void onPlacementRequested(){
			opendCnt++;
			adjustWeight ();
		}

		void adjustWeight ()
		{
			if(canSendRequest()){
				print (">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>adjustWeight :");
				print ("----------------------------adjustWeightPerEveryRequestCnt: "+adjustWeightPerEveryRequestCnt);
				print ("----------------------------originalWeight: "+originalWeight);
				
				if ((adjustWeightPerEveryRequestCnt > 0) && (originalWeight > 0)) {
					print("opendCnt%adjustWeightPerEveryRequestCnt: "+opendCnt%adjustWeightPerEveryRequestCnt);
					if (opendCnt > 0 && opendCnt % adjustWeightPerEveryRequestCnt == 0) {
						weight = targetMatchWeight;
					} else {
						print("disableOnMiss:"+disableOnMiss);
						weight = disableOnMiss?0:originalWeight;
					}
					print ("adjusted weight:" + weight);
				}
			}else{
				weight = 0;
			}
		}
	}
#endif
}
