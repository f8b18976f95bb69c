/*
 * Drives one AdMob interstitial or banner, chosen by adType. Start creates the matching SDK object
 * and wires its load and close events. An interstitial is requested at once, while a banner starts
 * hidden and is first requested by show. Every close sends a new request, so the placement reloads
 * after each view. show gates interstitials on a server-configured chance, and the hided flag
 * stops a banner that finishes loading after hide from appearing.
 */
using System;
using System.Security.Cryptography;

using UnityEngine;

using GoogleMobileAds.Api;
using DorroRix;

namespace Lanlara.Util {
    public class BRANELORAdmobPlacementObject : PlacementBase {
        public AD_TYPE adType;

        public AdPosition adposition;

        public string admob_placement_id;

        public enum AD_TYPE {
            interstitial,
            banner,
        }

        void OnEnable() {
            base.OnEnable();
        }

        /// <summary>
        /// Start creates only the object that matches adType and leaves the other null, which is
        /// why OnDestroy checks both.
        /// </summary>
        private InterstitialAd interstitial;
        private BannerView bannerView;

        /// <summary>
        /// bannerLoaded turns true on the first banner load. hided holds the latest hide or show
        /// request, which BannerView_AdLoaded reads to decide whether to display.
        /// </summary>
        private bool bannerLoaded;
        private bool hided;

        new void Start() {
            if (adType == AD_TYPE.interstitial) {
                interstitial = new InterstitialAd(admob_placement_id);

                interstitial.AdLoaded += Interstitial_AdLoaded;
                interstitial.AdClosed += Interstitial_AdClosed;

                loadAd();

            } else if (adType == AD_TYPE.banner) {
                bannerView = new BannerView(admob_placement_id, AdSize.SmartBanner, adposition);

                bannerView.AdClosed += BannerView_AdClosed;
                bannerView.AdLoaded += BannerView_AdLoaded;

                // The banner is hidden right after creation and no request is sent here; the first
                // load comes from show.
                hide();
            }
        }

        private void BannerView_AdClosed(object sender, System.EventArgs e) {
            loadAd();
        }

        private void Interstitial_AdClosed(object sender, System.EventArgs e) {
            loadAd();
        }

        void OnDisable() {
            if (adType == AD_TYPE.interstitial) {
                interstitial.AdLoaded -= Interstitial_AdLoaded;
                interstitial.AdClosed -= Interstitial_AdClosed;
            } else if (adType == AD_TYPE.banner) {
                bannerView.AdClosed -= BannerView_AdClosed;
                bannerView.AdLoaded -= BannerView_AdLoaded;
            }

			base.OnDisable();
		}

        void OnDestroy() {
            if (interstitial != null) {
                interstitial.Destroy();
            }
            if (bannerView != null) {
                bannerView.Destroy();
            }
        }

        /// <summary>
        /// Each call builds a fresh empty request and sends it to whichever ad object adType
        /// selected.
        /// </summary>
        void loadAd() {
            MonoBehaviour.print("BRANELOR_Ads : BRANELORAdmobPlacementObject load Ad " + admob_placement_id);

            AdRequest request = new AdRequest.Builder().Build();

            if (adType == AD_TYPE.interstitial) {
                interstitial.LoadAd(request);
            } else if (adType == AD_TYPE.banner) {
                bannerView.LoadAd(request);
            }
        }

        private void Interstitial_AdLoaded(object sender, EventArgs e) {
            MonoBehaviour.print("BRANELOR_Ads : BRANELORAdmobPlacementObject: adLoaded:" + admob_placement_id);
        }

        /// <summary>
        /// Shows the banner on load unless hide ran after the last show; for example, a hide issued
        /// while loading leaves the banner hidden.
        /// </summary>
        private void BannerView_AdLoaded(object sender, EventArgs e) {
            bannerLoaded = true;
            if (!hided) {
                bannerView.Show();
            }

            MonoBehaviour.print("BRANELOR_Ads : BRANELORAdmobPlacementObject: adLoaded:" + admob_placement_id);
        }

        /// <summary>
        /// Banners always report ready; interstitials are ready only once the SDK reports a loaded
        /// ad.
        /// </summary>
        public override bool isReady() {
            bool ready = false;
            if (adType == AD_TYPE.interstitial) {
                ready = interstitial.IsLoaded();

            } else if (adType == AD_TYPE.banner) {
                ready = true;
            }

            MonoBehaviour.print("BRANELOR_Ads :BRANELORAdmobPlacementObject:" + ready + " : " + admob_placement_id);

            return ready;
        }

        public override bool canSkip() {
            return weight == 0f;
        }

        public override bool show() {
            hided = false;

            // The chance comes from the shared server setting. Random.value lies in [0, 1], so
            // with chance 0.3 about three calls in ten proceed and chance 1 always proceeds;
            // banners force 1.
            float chance = DorroRix.MonoSingletonBase<BRANELORServerGameSettingConfigManager>.instance.config.adsPlacementShowChance_game_result;
            if (adType == AD_TYPE.banner) {
                chance = 1f;
            }

            if (UnityEngine.Random.value <= chance) {
                if (adType == AD_TYPE.interstitial) {
                    if (interstitial.IsLoaded()) {
                        MonoBehaviour.print("BRANELOR_Ads :Admob : show");

                        interstitial.Show();
                        return true;
                    } else {
                        MonoBehaviour.print("BRANELOR_Ads :Admob : not ready:" + admob_placement_id);
                    }

                } else if (adType == AD_TYPE.banner) {
                    // A banner that has not loaded yet is requested instead of shown, and
                    // BannerView_AdLoaded shows it later; true is returned in both cases.
                    if (!bannerLoaded) {
                        loadAd();
                    } else {
                        bannerView.Show();
                    }

                    return true;
                }

            } else {
                MonoBehaviour.print("BRANELOR_Ads : Admob: showchance missed - " + chance);
            }

            // Reached when the chance missed or the interstitial was not loaded.
            return false;
        }

        public override void hide() {
            if (adType == AD_TYPE.banner) {
                print("banner view hide");
                bannerView.Hide();
                hided = true;
            }
        }
    }
}
