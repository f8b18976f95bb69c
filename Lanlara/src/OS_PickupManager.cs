/*
 * Spawns pooled pickup objects and decides which kind of pickup, if any, drops. Awake sets the
 * singleton, overwrites each entry's genRate with the rate from OS_PickupDropChanceManager, and
 * indexes the entries by key in pickupTable. The public genPickup overloads roll a key with
 * getPickupGenIndex, create the object through the private string overload, and then either set a
 * coin count or just place it. genCoin skips the roll. propBreakableCoinCnt caches the coin amount
 * for genCoin; it is recomputed at Start and whenever a commander level-up or special-level
 * upgrade event fires.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;


[System.Serializable]
public class PickeUpInfo
{
	/// <summary>
	/// Serves as both the pickupTable key and the key passed to
	/// OS_PickupDropChanceManager.getDropRate.
	/// </summary>
	public string key;
	public PoolableObject prefab;
	public Transform parent;

	public string fx_snd;
	/// <summary>
	/// Compared against one Random.value in [0,1) per roll. Awake overwrites any inspector value.
	/// </summary>
	public float genRate;
	/// <summary>
	/// When the commander's lifeInPercent is below this, that roll uses five times genRate. The
	/// field is then zeroed, so the boost fires at most once for this entry.
	/// </summary>
	public float higherChanceWhenLifeBelow;
	/// <summary>
	/// Checked only when the life boost did not apply to this entry; it uses four times genRate and
	/// is likewise zeroed after one use.
	/// </summary>
	public float higherChanceWhenCPBelow;
}

public class OS_PickupManager : MonoBehaviour
{
	public static OS_PickupManager instance;
	
	public OS_Pickup pickupCoin;
	public Transform pickupParent;
	
	public PickeUpInfo[] pickups;
	/// <summary>
	/// Filled in Awake with Hashtable.Add, so two entries with the same key throw.
	/// </summary>
	private Hashtable pickupTable;
	
	public int propBreakableCoinCnt;


	private void OnEnable()
	{
		// Removed again in OnDisable. Two delegates with the same target and method compare equal,
		// so the -= with a new delegate does unsubscribe.
		OS_Commander.OnCommanderLevelUp += new System.Action<OS_Commander>(OS_Commander_OnCommanderLevelUp);
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += new System.Action<string, float>(OS_PD_CommanderInfo_OnCommanderSLUpgradeFinished);
	}

	void OS_PD_CommanderInfo_OnCommanderSLUpgradeFinished(string arg1, float arg2)
	{
		resetBreakablePropCoinCnt();
	}

	void OS_Commander_OnCommanderLevelUp(OS_Commander obj)
	{
		resetBreakablePropCoinCnt();
	}

	private void OnDisable()
	{
		OS_Commander.OnCommanderLevelUp -= new System.Action<OS_Commander>(OS_Commander_OnCommanderLevelUp);
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= new System.Action<string, float>(OS_PD_CommanderInfo_OnCommanderSLUpgradeFinished);
		
	}

	// Use this for initialization
	void Awake ()
	{
		instance = this;

		pickupTable = new Hashtable();
		// Must run before any roll. It mutates the same PickeUpInfo objects that go into
		// pickupTable, so the table sees the loaded rates.
		loadDropRate();

		foreach(PickeUpInfo info in pickups)
		{
			pickupTable.Add(info.key, info);
		}
	}

	private void Start()
	{
		// Reads OS_PlayerData.instance, which that component assigns in its Awake.
		resetBreakablePropCoinCnt();
	}

	private void loadDropRate()
	{
		foreach(PickeUpInfo info in pickups)
		{
			info.genRate = OS_PickupDropChanceManager.instance.getDropRate(info.key);
		}
	}

	/// <summary>
	/// Reset the breakable prop coin cnt from latest information
	/// </summary>
    private void resetBreakablePropCoinCnt()
    {
        MonoBehaviour.print("resetBreakablePropCoinCnt");
        OS_PD_CommanderInfo playerEquippedCommander = OS_PlayerData.instance.getCommander(OS_PlayerData.instance.primaryCommanderInventoryId);
        // Count is base + base*level*levelMultiplier + base*specialLevel*specialMultiplier,
        // truncated to int. Example: base 10, level 3, level multiplier 0.5, special level 2,
        // special multiplier 0.25 gives 10+15+5 = 30.
        propBreakableCoinCnt = (int)(DorroRix.MonoSingletonBase<DorroRix.BRANELORServerGameSettingConfigManager>.instance.config.breakablePropCoinBase +
            DorroRix.MonoSingletonBase<DorroRix.BRANELORServerGameSettingConfigManager>.instance.config.breakablePropCoinBase * OS_CommanderDB.instance.getCommanderLevel(playerEquippedCommander) * DorroRix.MonoSingletonBase<DorroRix.BRANELORServerGameSettingConfigManager>.instance.config.breakablePropCoinBaseLevelMultiplier +
            DorroRix.MonoSingletonBase<DorroRix.BRANELORServerGameSettingConfigManager>.instance.config.breakablePropCoinBase * playerEquippedCommander.SpecialLevelEffective * DorroRix.MonoSingletonBase<DorroRix.BRANELORServerGameSettingConfigManager>.instance.config.breakablePropCoinSpecialLevelMultiplier);
    }
	
	private int genCoinCnt()
	{
 		return propBreakableCoinCnt;
	}
	
	/// <summary>
	/// Needs a "pickup_coin" entry in pickups whose prefab carries OS_ItemCoin.
	/// </summary>
	public void genCoin(Vector3 pos)
	{
		GameObject pickup = genPickup("pickup_coin");
		OS_ItemCoin item = pickup.GetComponent<OS_ItemCoin>();
		
		item.cnt = genCoinCnt();
		item.setPosition(pos);
	}
	
	//###########################################
	// gen pickups
	//###########################################
	public void genPickup(Vector3 pos, OS_LifeMover force)
	{
		// No commander means no drop; getPickupGenIndex also reads the commander's life and CP.
		if(OS_ForcesController.instance.commander == null)
		{
			return;
		}
		
		// Positions outside the PolyNav2D walkable area spawn nothing.
		if(!PolyNav2D.current.PointIsValid(pos))
		{
			return;
		}
		
		// The roll happens before the side check, so a one-shot life or CP boost is used up even
		// when the force is not an enemy and nothing spawns.
		string key = getPickupGenIndex();
		if(key != null &&
			force.forceSide == OS_LifeMover.FORCE_SIDE.enemy)
		{
			GameObject pickup = genPickup(key);
			OS_ItemCoin itemCoin = pickup.GetComponent<OS_ItemCoin>();
			
			
			if(itemCoin != null)
			{
				OS_SE_UNIT stUnit = OS_GameAchievementManager.instance.getUnit(force.enemyUnitType.ToString());
				
				// The coin amount comes from the achievement unit table, indexed by the enemy's
				// overallLevel.
				int coins = (int)stUnit.coins[force.overallLevel];
				itemCoin.cnt = coins;
				itemCoin.setPosition(pos);
			}else{
				pickup.transform.position = pos;
			}
		}
	}

    /// <summary>
    /// Unlike the enemy overload, this skips the navigation check and sets coin pickups to 1 rather
    /// than propBreakableCoinCnt.
    /// </summary>
    public void genPickup(Vector3 pos, OS_BreakableProp prop)
    {
        if (OS_ForcesController.instance.commander == null)
        {
            return;
        }

        string key = getPickupGenIndex();
        if (key != null)
        {
            GameObject pickup = genPickup(key);
            OS_ItemCoin itemCoin = pickup.GetComponent<OS_ItemCoin>();
            if (itemCoin != null)
            {
                itemCoin.cnt = 1;
                itemCoin.setPosition(pos);
            }
            else
            {
                pickup.transform.position = pos;
            }
        }
    }

	private GameObject genPickup(string picked)
	{
		// An unknown key makes pi null.
		PickeUpInfo pi = pickupTable[picked] as PickeUpInfo;		
		GameObject pickup = ObjectPoolController.Instantiate(pi.prefab.gameObject);
		pickup.transform.parent = pi.parent;
		
		return pickup;
	}
	
	/// <summary>
	/// One Random.value dl is shared by all entries. Each entry whose possibly boosted rate exceeds
	/// dl becomes a candidate, and one candidate is picked uniformly. Example: rates 0.1 and 0.3
	/// with dl 0.2 leave only the second. With the life boost on the first (0.5), each gets half
	/// the chance. Returns null when there are no candidates.
	/// </summary>
	private string getPickupGenIndex()
	{
		List<int> topDistIndexes = new List<int>();
		
		float dl = Random.value;
		for(int i=0;i<pickups.Length;i++)
		{
			if(pickups[i].higherChanceWhenLifeBelow > OS_ForcesController.instance.commander.lifeInPercent())
			{
				//if below life here is the thing
				print("applying higher chance:"+ pickups[i].key + "," + pickups[i].genRate + "," + pickups[i].genRate*3 + "," +dl);
				pickups[i].higherChanceWhenLifeBelow = 0;
				if(pickups[i].genRate * 5 > dl)
				{
					topDistIndexes.Add(i);
				}
			}else if(pickups[i].higherChanceWhenCPBelow > OS_ForcesController.instance.commander.cpInPercent())
			{
				//if below cp here is the thing
				print("applying higher chance:"+pickups[i].key);
				pickups[i].higherChanceWhenCPBelow = 0;
				if(pickups[i].genRate * 4 > dl)
				{
					topDistIndexes.Add(i);
				}
			}else if(pickups[i].genRate > dl)
			{
				topDistIndexes.Add(i);
			}
		}
		
		if(topDistIndexes.Count > 0)
		{
			return pickups[topDistIndexes[Random.Range(0, topDistIndexes.Count)]].key;
		}else{
			return null;
		}
	}
}
