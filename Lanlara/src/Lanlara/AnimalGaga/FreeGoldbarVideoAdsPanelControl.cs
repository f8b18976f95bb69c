/*
 * Shows the free gold bar video-ad panel: availability, countdown and reward count, refreshed
 * every second and whenever OSPlayerVideoAdsBillsAvailable raises its update event. After a video
 * ad completes, a coroutine sends a click request to the server and passes the decoded reply to
 * GameProgressManager.syncResult.
 */
using UnityEngine;
using System.Collections;
using DorroRix;
using Lanlara.Util;

namespace Lanlara.AnimalGaga
{
    public class FreeGoldbarVideoAdsPanelControl : MonoBehaviour
    {
        public UILabel timeRemaing;
        public UILabel lblFreeBillsCnt;
        public UIButton btnAction;

        public UIWidget widgetFreeGiftAvailable;
        public UIWidget widgetFreeGiftUnavailable;

        public float checkTimer;
        /// <summary>
        /// Poll period in seconds; here the poll never stops while the panel is enabled.
        /// </summary>
        private float checkTime = 1f;

        void OnEnable()
        {
            OSPlayerVideoAdsBillsAvailable.OnPlyerFreeGiftUpdated += OSPlayerFreeGift_OnPlyerFreeGiftUpdated;
        }

        void OSPlayerFreeGift_OnPlyerFreeGiftUpdated()
        {
            updateContents();
        }

        void OnDisable()
        {
            OSPlayerVideoAdsBillsAvailable.OnPlyerFreeGiftUpdated -= OSPlayerFreeGift_OnPlyerFreeGiftUpdated;
        }

        void Start()
        {
            updateContents();
        }

        void updateContents()
        {
            bool hasAdsVideo = OSPlayerVideoAdsBillsAvailable.instance.isFreeGiftAvailable();
            widgetFreeGiftAvailable.gameObject.SetActive(hasAdsVideo);
            widgetFreeGiftUnavailable.gameObject.SetActive(!hasAdsVideo);

            btnAction.isEnabled = hasAdsVideo;

            if (!hasAdsVideo)
            {
                var remaning = OSPlayerVideoAdsBillsAvailable.instance.remaingTimeSpan();
                // Under an hour shows minutes and seconds, e.g. 7 min 5 s gives "7:05"; otherwise
                // shows the hour component and minutes.
                if (remaning.TotalHours < 1)
                {
                    timeRemaing.text = string.Format(TextManager.GetText("{0}:{1:00}sec remaining"), remaning.Minutes, remaning.Seconds);
                }
                else
                {
                    timeRemaing.text = string.Format(TextManager.GetText("{0}:{1:00}min. remaining"), remaning.Hours, remaning.Minutes);
                }
            }
            else
            {
                timeRemaing.text = string.Empty;
            }

            // The same config value goes out as reward_value in coRequestFreeBill, so the label
            // matches what the request asks for.
            lblFreeBillsCnt.text = BRANELORServerGameSettingConfigManager.instance.config.videoAdsFreeGoldBarCnt.ToString(AppConfig.kScoreFormat);
        }

        void Update()
        {
            checkTimer += Time.deltaTime;

            if (checkTimer > checkTime)
            {
                checkTimer = 0;
                updateContents();
            }
        }

        public void onClickGift()
        {
            BRANELORAdsPlacementManager.instance.showForVideo("free_goldbar", () =>
            {
                print("video show complete for free_goldbar");

                StartCoroutine(coRequestFreeBill());
            }, true);
        }

        /// <summary>
        /// Builds the click URL from key/value pairs with a new GUID as click_id, so each request
        /// is distinct, and waits on BRANELORServerUtil's request coroutine. On an ok status, the
        /// JSON reply must decode to a Hashtable, or the cast throws. Any other status is dropped
        /// without feedback.
        /// </summary>
        IEnumerator coRequestFreeBill()
        {
            string url = OSURL.addInfo("click_code", "video_ads_free_goldbar", "reward_type", MONEY_TYPE.bills.ToString(), "reward_value", BRANELORServerGameSettingConfigManager.instance.config.videoAdsFreeGoldBarCnt, "click_id", System.Guid.NewGuid().ToString()).getURL("click");
            MCSWWW www = new MCSWWW(url);
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                var hash = (Hashtable)(MiniJSON.jsonDecode(www.www.text));

                GameProgressManager.GetInstance().syncResult(hash);
            }
        }

    }
}
