/*
 * Tracks a round's score, experience and coins from enemy kills and pickups, and hands them out
 * only when they pass tamper checks. Each total is kept twice in obscured floats: the main field
 * is lowered by each award and its F1 partner is raised by the same amount. A getter returns the
 * total only when the two still mirror each other and no cheat has been flagged. Per-unit reward
 * tables come from the server through syncData, or from the inspector array, and are indexed by
 * unit id in buildData. Listeners hear about changes through static events.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DorroRix;
using Owl.Converter;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OS_GameAchievementManager : MonoBehaviour, IMCSServerData
{

    public string server_key;

    public static OS_GameAchievementManager instance;


    /// <summary>
    /// Static events are shared by every instance; handlers added here stay attached until they are
    /// removed, even if this object is destroyed.
    /// </summary>
    public static event Action<float> onScoreUpdated;
    public static event Action<float> onCoinUpdated;
    public static event Action<float> OnExpAquired;
    public static event Action<OS_LifeMover,OS_Item> OnItemAquired;

    /// <summary>
    /// Divisor for coin pickups in survival mode, e.g. a pickup of 10 with a divisor of 2 adds 5.
    /// </summary>
    public float survivalCoinDivMod;
    /// <summary>
    /// Multiplier on kill scores: it resets to 1 and grows by 0.15 for each kill within
    /// comboInterval of the one before.
    /// </summary>
    public float comboBonusRate =1;

    /// <summary>
    /// Once set to false by the cheat detector, every getter below returns 0; onGameStarted does
    /// not set it back.
    /// </summary>
    public bool isGenuine;


    public OS_SE_UNIT[] units;
    /// <summary>
    /// Each total is stored as a pair: the plain field holds the negated running total and its F1
    /// partner holds the positive one, so after awards of 10 and 5 Score is -15 and F1Score is 15.
    /// </summary>
    public ObscuredFloat F1Score;
    public ObscuredFloat Score;
    public ObscuredFloat F1Exp;
    public ObscuredFloat Exp;
    public ObscuredFloat F1Coin;
    public ObscuredFloat Coin;
    public float RoundKillCount { get; set; }
    /// <summary>
    /// Built by buildData from units and keyed by unit_id, so getUnit is a single lookup.
    /// </summary>
    Hashtable unit;
    /// <summary>
    /// Starts at negative infinity so the first kill of a round is never counted as part of a
    /// combo.
    /// </summary>
    float lastDestroyedTime = float.NegativeInfinity;
    float comboInterval =1;
    public void buildData()
    {
        // The table is rebuilt from scratch each time; Hashtable.Add throws if two units share a
        // unit_id.
        unit = new Hashtable();
        foreach (var b in units)
        {
            unit.Add(b.unit_id, b);
        }
    }
    void Awake()
    {
        instance = this;
        buildData();

        isGenuine = true;
        // Starts watching the obscured fields; the callback runs if any of them is changed from
        // outside.
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
    }
    void OnObscuredTypeCheatingDetected()
    {
        Debug.Log("ValueChanged");
        isGenuine = false;
        // Requires an active login session; the user id is added to the reported analytics event
        // name.
        var uid = DorroRix.MonoSingletonBase<OS_LoginManager>.instance.activeSession.uid;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CheatDetected:"+uid);
    }
    public float getCoin()
    {
        // A positive speed-hack result hides all three totals, without clearing them.
        if (OS_SpeedHackDetector.instance!=null && OS_SpeedHackDetector.instance.isPositive)
        {
            return 0;
        }
        // With Coin at -30 and F1Coin at 30 this returns 30; if either value has been altered so
        // the pair no longer mirrors, it returns 0.
        return isGenuine && (float)Coin == (float)F1Coin*(-1f) ? (float)Coin * (-1f) : 0;
    }
    public float getScore()
    {
        if (OS_SpeedHackDetector.instance != null && OS_SpeedHackDetector.instance.isPositive)
        {
            return 0;
        }
        return isGenuine && (float)Score == (float)F1Score * (-1f) ? (float)Score * (-1f) : 0;
    }
    public float getExp()
    {
        if (OS_SpeedHackDetector.instance != null && OS_SpeedHackDetector.instance.isPositive)
        {
            return 0;
        }
        return isGenuine && (float)Exp == (float)F1Exp * (-1f) ? (float)Exp * (-1f) : 0;
    }
    public OS_SE_UNIT getUnit(string unit_id)
    {
        if (unit.ContainsKey(unit_id))
        {
            return unit[unit_id] as OS_SE_UNIT;
        }
        // An unknown id falls back to the enemy_minigun entry; this throws if that entry is
        // missing too.
        return unit["enemy_minigun"] as OS_SE_UNIT;
    }
    void OnEnable()
    {
        OS_ForcesController.OnForceDestroyed += onForceDestroyed;
        OS_GameController.OnGameStarted += onGameStarted;
        OS_SpawnManager.OnEnemyCreated += HandleOnEnemyCreated;
        }

    void OnDisable()
    {
        OS_ForcesController.OnForceDestroyed -= onForceDestroyed;
        OS_GameController.OnGameStarted -= onGameStarted;
        OS_SpawnManager.OnEnemyCreated -= HandleOnEnemyCreated;
        }

void HandleOnEnemyCreated (GameObject enemy)
    {
	}

    /// <summary>
    /// Clears both halves of each pair so the mirror check in the getters holds from the start of
    /// the round, and resets the combo state.
    /// </summary>
    void onGameStarted()
    {
        Exp = 0;
        Score = 0;
        Coin = 0;

        F1Score = 0;
        F1Coin = 0;
        F1Exp = 0;

        RoundKillCount = 0;
        lastDestroyedTime = float.NegativeInfinity;
        comboBonusRate = 1;
    }

    public void onForceDestroyed(OS_LifeMover force)
    {
        // Kills that happen after the game is over give no score or experience.
        if (OS_GameController.instance.IsGameOver)
        {
            return;
        }
        if (force.forceSide == OS_LifeMover.FORCE_SIDE.enemy)
        {
            RoundKillCount++;
            // With kills at times 2.0, 2.5 and 3.0, the rate goes 1, then 1.15, then 1.3; a fourth
            // kill at 4.5 puts it back to 1.
            if (Time.time - lastDestroyedTime < comboInterval)
            {
                comboBonusRate += 0.15f;
            }
            else
            {
                comboBonusRate = 1;
            }
            // The enemy type's enum name must match a unit_id from the table, otherwise the
            // fallback unit is used.
            var seu = getUnit(force.enemyUnitType.ToString());
            // overallLevel indexes straight into the per-level arrays, so a level past the array's
            // end throws. Score subtracts and F1Score adds the same amount to keep the pair
            // mirrored.
            Score -= (float)(seu.scores[force.overallLevel] * comboBonusRate);
			F1Score += (float)(seu.scores[force.overallLevel] * comboBonusRate);

            Exp -= (float)(seu.exps[force.overallLevel]);
			F1Exp += (float)(seu.exps[force.overallLevel]);

            if (onScoreUpdated!=null)
            {
                // Sends the raw stored Score, which is the negative of the running total.
                onScoreUpdated((float)Score);
 
            }
            if (OnExpAquired!=null)
            {
				// Carries only this kill's experience, not the new total.
				OnExpAquired((float)(seu.exps[force.overallLevel]));
			}
            // Set after scoring, so the next kill is timed against this one.
            lastDestroyedTime = Time.time;
        }
    }


    public void onTakeCoin(OS_LifeMover host,float cnt)
    {
        if (OS_GameUtil.isSurvival())
        {
            cnt /= survivalCoinDivMod;
        }
        // Same mirrored update as for score, with the amount already divided in survival mode.
        Coin -= cnt;
		F1Coin += cnt;

        if (onCoinUpdated!=null)
            onCoinUpdated( (float)Coin);
    }
    public void onTakeLife(OS_LifeMover host,OS_Item item)
    {
        if (OnItemAquired!=null)
            OnItemAquired(host,item);
    }
    public void onTakeCP(OS_LifeMover host, OS_Item item)
    {
        if(OnItemAquired!=null)
            OnItemAquired(host, item);
    }
    public void syncData (ArrayList serverData)
    {
        
        print("syncData " + GetType() + " (" + serverData.Count + ")");
     
        // Replaces the whole unit table. Each entry must be a Hashtable whose numeric fields are
        // strings; a missing list key gives a null ArrayList and a NullReferenceException.
        units = new OS_SE_UNIT[serverData.Count];
        for (var i = 0; i < serverData.Count; i++)
        {
            units[i] = new OS_SE_UNIT();
            var prop = serverData[i] as Hashtable;
            units[i].unit_id =prop["unit_id"] as string;
			// The invariant culture makes "1.5" parse the same whatever the device locale.
			units[i].score = float.Parse(prop["score"] as string, System.Globalization.CultureInfo.InvariantCulture);
			units[i].exp = float.Parse(prop["exp"] as string, System.Globalization.CultureInfo.InvariantCulture);
			units[i].coin = float.Parse(prop["coin"] as string, System.Globalization.CultureInfo.InvariantCulture);
            ArrayList arr = prop["coins"] as ArrayList;
			units[i].coins = new float[arr.Count];
            for (int j = 0; j < arr.Count; j++)
            {
                units[i].coins[j] = float.Parse(arr[j] as string, System.Globalization.CultureInfo.InvariantCulture);
            }
			arr = prop["exps"] as ArrayList;
			units[i].exps = new float[arr.Count];
			for (int j = 0; j < arr.Count; j++)
			{
				units[i].exps[j] = float.Parse(arr[j] as string, System.Globalization.CultureInfo.InvariantCulture);
			}
			arr = prop["scores"] as ArrayList;
			units[i].scores = new float[arr.Count];
			for (int j = 0; j < arr.Count; j++)
			{
				units[i].scores[j] = float.Parse(arr[j] as string, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
        // The lookup must be rebuilt, otherwise getUnit keeps serving the old units.
        buildData();
    }
}
[Serializable]
public class OS_SE_UNIT
{
	 public string unit_id;

    public float score;
    public float exp;
    public float coin;
    public float[] scores;
    public float[] exps;
    public float[] coins;

    public OS_SE_UNIT()
    {
        
    }
    public override string ToString()
    {
        // Serializes this unit to JSON through the Owl converter; the converter's utilities are
        // set again on every call.
        Converter.SetUtils(JsonMiniConverter.instance);
        return Converter.ToJson<OS_SE_UNIT>(this);

    }
}
