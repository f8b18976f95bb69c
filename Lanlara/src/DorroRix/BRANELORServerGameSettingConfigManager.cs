/*
 * Holds game settings supplied by the server. syncData looks up the sub-table under the key set on
 * the component and lets loadField fill ServerGameConfig from it. cfg gives static access through
 * the singleton instance. A response without the key leaves the previous config unchanged.
 */
using UnityEngine;
using System.Collections;
using DorroRix;
using System;
using UnityEngine.UI;

namespace DorroRix{
    public class BRANELORServerGameSettingConfigManager:MonoSingletonBase<BRANELORServerGameSettingConfigManager>
    {
        /// <summary>
        /// Must match the server response key; it has no default in code, so it is set on the
        /// component.
        /// </summary>
        public string key;
        public ServerGameConfig config;

        public void syncData (Hashtable serverResponse)
        {
            print(" BRANELORServerGameSettingConfigManager syncResult");
            if (serverResponse.ContainsKey(key)){
                config = BRANELORSysUtil.loadField<ServerGameConfig>(config, serverResponse[key] as Hashtable);
            }
        }

        public static ServerGameConfig cfg(){
            // Reading cfg goes through the singleton instance, so it returns whatever the last
            // sync stored.
            var cfgmngr = BRANELORServerGameSettingConfigManager.instance;
            return cfgmngr.config;
        }
    }

    /// <summary>
    /// Serializable so that defaults can be set on the component before any sync.
    /// </summary>
    [Serializable]
    public class ServerGameConfig
    {
        public string playstoreUrl;
        public string appstoreUrl;
        public string screenShotShareUrl;
        public string csEmail;
        public string appstore_aid;
        public int unlockFeaturePlayerLevelSurvival;
        public int unlockFeaturePlayerLevelRun;
        public int unlockFeaturePlayerLevelPvP;
        public int videoShareDailyRewardCoin;
        public int videoAdsRewardCoinsCount;
        public int videoAdsRewardTicketsCount;
        public float adsPlacementShowChance_game_result;
        public int freeGiftBuyPriceCoin;
        public int rewardPerFacebookInvite;
        public int maxFBInviteADay;
        public string installPage;
        public int fbLikeRewardCoin;
        public int fbLikeRewardTicket;
        public float fbLikeBtnShowRate;
        public int videoAdsFreeGoldBarCnt;
        public int showCoupons;
        public float breakablePropCoinBase;
        public float breakablePropCoinBaseLevelMultiplier;
        public float breakablePropCoinSpecialLevelMultiplier;
        public int enableOfferWall;
        public float offerwarllShowWeight;
        public string moreGamesUrl;
    }
}
