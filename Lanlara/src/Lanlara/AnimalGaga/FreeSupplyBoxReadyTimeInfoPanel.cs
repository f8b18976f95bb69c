/*
 * Keeps a label showing how long until the player's free gift is available, or clears it once it
 * is, refreshing at Start and then about once per second from Update. While enabled, the panel
 * listens to the gift update event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lanlara.AnimalGaga
{

	public class FreeSupplyBoxReadyTimeInfoPanel : MonoBehaviour {

		public UILabel timeRemaing;
		public UIWidget widgetFreeGiftAvailable;
		public UIWidget widgetFreeGiftUnavailable;

		public float checkTimer = 0;
		private float checkTime = 1f;


		//************** Unity Methods **************

		void OnEnable() {

			OSPlayerFreeGift.OnPlyerFreeGiftUpdated += OSPlayerFreeGift_OnPlyerFreeGiftUpdated;


		}

		private void OSPlayerFreeGift_OnPlyerFreeGiftUpdated ()
		{
		}

		void OnDisable() {
			// Removes the handler added in OnEnable, so a disabled panel stops receiving the
			// event.
			OSPlayerFreeGift.OnPlyerFreeGiftUpdated -= OSPlayerFreeGift_OnPlyerFreeGiftUpdated;
		}



		// Use this for initialization
		void Start () {
			updateContents ();
		}

		void updateContents() {
			bool isAvailable = DorroRix.MonoSingletonBase<OSPlayerFreeGift>.instance.isFreeGiftAvailable ();
			if(!isAvailable) {
				// 사용가능 하지 않으면 남은 시간을 읽어준다. 
				TimeSpan remainTime = DorroRix.MonoSingletonBase<OSPlayerFreeGift>.instance.remaingTimeSpan ();
				// Under an hour it shows minutes and seconds, e.g. 0:05:07 gives "5:07". Otherwise
				// it shows Hours and Minutes, which leave out whole days.
				if(remainTime.TotalHours < 1) {
					// 1시간보다 작으면 분을 보여준다. 
					timeRemaing.text = string.Format(TextManager.GetText("{0}:{1:00}sec remaining"),remainTime.Minutes,remainTime.Seconds);
				}else {
					// 1시간 이상은 시간을 보여준다.
					timeRemaing.text = string.Format(TextManager.GetText("{0}:{1:00}min. remaining"),remainTime.Hours,remainTime.Minutes);
				}

			}else {
				timeRemaing.text = string.Empty;
			}


		}


		// Update is called once per frame
		void Update () {

			checkTimer += Time.deltaTime;
			// Leftover time past one second is dropped on reset, so refreshes land slightly over a
			// second apart.
			if(checkTimer > checkTime) {
				checkTimer = 0;
				updateContents ();

			}
		}
	}
}
