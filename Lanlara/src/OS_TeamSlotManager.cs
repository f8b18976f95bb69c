/*
 * Tracks how many team slots the player has. While enabled, it reloads maxCount from the user
 * hashtable's team_slot_cnt on every player-data update. OS_TeamManager compares its member count
 * against maxCount before each add.
 */
using DorroRix;
using System;
using UnityEngine;

public class OS_TeamSlotManager : MonoBehaviour {
    #region privates

    #endregion


    #region publics
    public static OS_TeamSlotManager instance = null;
    public float maxCount;
    public OS_TeamSlotInfoAdmin admin;
    #endregion




    #region defines


    #endregion


    #region static function
    public static event Action<int> OnTeamSlotCntUpdated;
    #endregion


    #region properties
    /// <summary>
    /// After the assignment, onUpdateData runs; if the user data has team_slot_cnt, that value
    /// replaces the one just set.
    /// </summary>
    public float MaxCount
    {
        set
        {
            maxCount = value;
            onUpdateData();
        }
    }
    #endregion



    #region overrides
    #endregion
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        OS_PlayerData.OnPlayerDataUpdated += onUpdateData;
    }

    void OnDisable()
    {
        OS_PlayerData.OnPlayerDataUpdated -= onUpdateData;
    }

    #region privates
    void onUpdateData()
    {
        System.Collections.Hashtable user = GameProgressManager.GetInstance().User;
        // Parsed with invariant culture so a '.' decimal reads the same in any locale; a missing
        // key leaves maxCount unchanged.
        if (user["team_slot_cnt"] != null)
            maxCount = float.Parse(user["team_slot_cnt"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
    }

    #endregion


    #region publics
    public bool isFullCnt()
    {
        // Full once maxCount reaches the level of the last entry in the slot price list.
        int maxCnt = OS_Products.instance.teamSlotPrices.prices[OS_Products.instance.teamSlotPrices.prices.Length-1].level;

        return (maxCount >= maxCnt);
    }
    #endregion
}


[Serializable]
public class OS_TeamSlotInfoAdmin
{
    #region privates

    #endregion


    #region publics
    public int maxCount;
    public int stockCount;
    public GameProgressManager.PRICE_TYPE price_type;
    public int start_price;
    public int end_price;
    #endregion
}
