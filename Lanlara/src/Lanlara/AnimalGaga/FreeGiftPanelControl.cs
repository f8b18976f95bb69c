/*
 * Shows the free supply box panel: whether a free gift is ready, the time until the next one and
 * the coin price, refreshed once a second by polling in Update. Clicking the gift plays a video ad
 * through BRANELORAdsPlacementManager. Its completion callback stops the polling and hides the
 * widgets, the block, the watch button and the parent gacha box's cancel button. The
 * OnPlyerFreeGiftUpdated handler is empty, so refreshes come only from Start and the poll.
 */
using UnityEngine;
using DorroRix;
using Lanlara.Util;

namespace Lanlara.AnimalGaga
{
    public class FreeGiftPanelControl : MonoBehaviour
    {
        public UILabel timeRemaing;
        public UILabel lblFreeGiftBuyPrice;
        public UIButton btnWatchVideo;
        public GameObject block;
        public UILabel lblBody;

        public UIWidget widgetFreeGiftAvailable;
        public UIWidget widgetFreeGiftUnavailable;

        public float checkTimer;
        /// <summary>
        /// Poll period in seconds; checkTimer adds frame time and resets to 0 once it exceeds this.
        /// </summary>
        private float checkTime = 1f;

        /// <summary>
        /// Set by the video completion callback; once true the poll stops, so the hidden widgets
        /// stay hidden.
        /// </summary>
        private bool videoShown = false;

        void OnEnable()
        {
            OSPlayerFreeGift.OnPlyerFreeGiftUpdated += OSPlayerFreeGift_OnPlyerFreeGiftUpdated;
        }

        void OSPlayerFreeGift_OnPlyerFreeGiftUpdated()
        {
        }

        void OnDisable()
        {
            OSPlayerFreeGift.OnPlyerFreeGiftUpdated -= OSPlayerFreeGift_OnPlyerFreeGiftUpdated;
        }

        void Start()
        {
            updateContents();
        }

        void updateContents()
        {
            bool hasFreeGift = OSPlayerFreeGift.instance.isFreeGiftAvailable();
            widgetFreeGiftAvailable.gameObject.SetActive(hasFreeGift);
            widgetFreeGiftUnavailable.gameObject.SetActive(!hasFreeGift);

            btnWatchVideo.isEnabled = hasFreeGift;

            lblBody.text = hasFreeGift?TextManager.GetText("FREE_SUPPLY_BOX_READY_BODY"):TextManager.GetText("FREE_SUPPLY_BOX_NOT_READY_BODY");

            if (!hasFreeGift)
            {
                var remaning = OSPlayerFreeGift.instance.remaingTimeSpan();
                // Under an hour shows minutes and seconds, e.g. 7 min 5 s gives "7:05"; otherwise
                // shows the hour component and minutes, e.g. 2 h 5 min gives "2:05". Each format
                // string is looked up through TextManager first.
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

            // The price label is optional, and it shows the freeGiftBuyPriceCoin value from the
            // server settings config.
            if (lblFreeGiftBuyPrice != null)
            {
                lblFreeGiftBuyPrice.text = BRANELORServerGameSettingConfigManager.instance.config.freeGiftBuyPriceCoin.ToString(AppConfig.kScoreFormat);
            }
        }

        void Update()
        {
            if (!videoShown)
            {
                checkTimer += Time.deltaTime;
                if (checkTimer > checkTime)
                {
                    checkTimer = 0;
                    updateContents();
                }
            }
        }

        public void onClickGift()
        {
            BRANELORAdsPlacementManager.instance.showForVideo("free_supply_box", () =>
            {
                print("video show complete for free_supply_box");

                videoShown = true;

                widgetFreeGiftAvailable.gameObject.SetActive(false);
                widgetFreeGiftUnavailable.gameObject.SetActive(false);
                this.block.gameObject.SetActive(false);
                btnWatchVideo.gameObject.SetActive(false);
                // Needs a UIMCS_GachaSupplyBox on this object or a parent; without one,
                // GetComponentInParent returns null and this line throws.
                this.GetComponentInParent<UIMCS_GachaSupplyBox>().btnCancel.SetActive(false);
            }, false);
        }

    }
}
