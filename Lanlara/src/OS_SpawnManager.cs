/*
 * Creates unit GameObjects from prefabs for allies, enemies and versus-mode opponents, and
 * prepares each one's OS_Follower before announcing it. Awake indexes the inspector's SpawnInfo
 * arrays into three Hashtables by key. Every spawn method looks up its prefab by the unit type
 * enum's ToString, so each key must spell an enum name exactly. Each spawn goes through
 * ObjectPoolController.Instantiate, sets force type and level data, computes overallLevel from the
 * copied unit level, then raises the matching static event. OS_SpawnButton presses reach
 * doAllySpawn through the handler subscribed in OnEnable.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SpawnInfo {
	/// <summary>
	/// Lookup key; it must equal the ToString of the unit type enum value that should spawn this
	/// prefab.
	/// </summary>
	public string key;
	public GameObject spawnPrefab;
	public Transform parent;
}
public class OS_SpawnManager : MonoBehaviour {

	public SpawnInfo[] alliesSpawnInfo;
	public SpawnInfo[] vs2PSpawnInfo;
	public SpawnInfo[] enemiesSpawnInfo;

	public Hashtable alliesSpawn;
	public Hashtable enemiesSpawn;
	public Hashtable vsSpawn;

	/// <summary>
	/// Assigned in Awake, so the manager that awoke last is the one the other scripts reach.
	/// </summary>
	public static OS_SpawnManager instance;

	/// <summary>
	/// All three events fire only after the new unit's level and overallLevel are set, so listeners
	/// can read them.
	/// </summary>
	public static event System.Action<GameObject> OnAlleyCreated;
	public static event System.Action<GameObject> OnEnemyCreated;
	public static event System.Action<GameObject> OnVsUnitCreated;


	public bool CanSpawn{ get; set;}

	void Awake(){
		instance = this;
		alliesSpawn = new Hashtable ();
		enemiesSpawn = new Hashtable ();
		vsSpawn = new Hashtable ();

		// Hashtable.Add throws on a duplicate key, so two SpawnInfo entries sharing a key stop
		// Awake at this point.
		foreach (SpawnInfo sp in alliesSpawnInfo) {
			alliesSpawn.Add (sp.key, sp);
		}
	
		foreach (SpawnInfo sp in enemiesSpawnInfo) {
			enemiesSpawn.Add (sp.key,sp);
		}

		foreach (SpawnInfo sp in vs2PSpawnInfo) {
			vsSpawn.Add (sp.key,sp);
		}



	}
	
	void OnEnable () {
		// Paired with the removal in OnDisable, so a disabled manager ignores button presses.
		OS_SpawnButton.OnSpawn += onSpawn;
	}
	void OnDisable(){
		OS_SpawnButton.OnSpawn -= onSpawn;
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void onSpawn(OS_SpawnButton btn) {
		// Button spawns always go through the one-argument overload, which asks for the spawn
		// sound.
		doAllySpawn (btn.alliesType);
	}

	/// <summary>
	/// An ally side takes its prefab from the ally table. An enemy side takes it from the versus
	/// table and flags the unit's OS_StackFSM as in a boss group. The passed level is copied as is,
	/// and the object is returned to the caller.
	/// </summary>
	public GameObject doVSUnitSpawn(OS_LifeMover.UNIT_TYPE spawn_type,OS_LifeMover.FORCE_SIDE side,OS_UnitLevel level){
		GameObject go = null;
		if (side == OS_LifeMover.FORCE_SIDE.ally) {
			go = ObjectPoolController.Instantiate (((SpawnInfo)alliesSpawn [spawn_type.ToString ()]).spawnPrefab);
		} 
		else
		if (side == OS_LifeMover.FORCE_SIDE.enemy) {
			go = ObjectPoolController.Instantiate (((SpawnInfo)vsSpawn [spawn_type.ToString ()]).spawnPrefab);
			go.GetComponent<OS_StackFSM>().isInBossGroup = true;
		}
		OS_Follower follower = go.GetComponent<OS_Follower> ();
		copyUnitLevel (level, follower);
		// This must come after copyUnitLevel, because it reads the follower.unitLevel that the
		// copy fills.
		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);
		if (OnVsUnitCreated != null) {
			OnVsUnitCreated(go);
		}
		return go;
	}



	public void doAllySpawn(OS_LifeMover.UNIT_TYPE spawn_type){
		doAllySpawn (spawn_type, true);
	}

	/// <summary>
	/// Spawns a bonus ally that costs no CP at the given position. The player's saved level for the
	/// type wins, and the int level is used only when OS_PlayerData has no entry.
	/// </summary>
	public void doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE spawn_type,int level,bool playSpawnSound,Vector3 position) {
		// For a type with no entry the Hashtable returns null, and reading spawnPrefab from it
		// then throws.
		GameObject go = ObjectPoolController.Instantiate (((SpawnInfo)alliesSpawn [spawn_type.ToString ()]).spawnPrefab);
		OS_Follower follower  = go.GetComponent<OS_Follower> ();
		follower.extraUnit = true;
		follower.consumingCP = false;
		follower.spawndFromBehindCommander = false;



		OS_PD_UnitLevel unitLevelData = OS_PlayerData.instance.getUnit (spawn_type.ToString ());
		OS_UA_Unit unitAbilityData = OS_UnitAbilityManager.instance.getUnit (spawn_type.ToString ());
		follower.forceType = unitAbilityData.force_type;
		if (unitLevelData != null) {
			copyUnitLevel (unitLevelData.unit_level, follower);
		} else {
			copyUnitLevel (level, follower);
		}

		// Sound plays only when requested and when the unit's sfx_spawn is non-empty.
		if (playSpawnSound && !unitAbilityData.sfx_spawn.Equals (string.Empty)) {
			AudioController.Play (unitAbilityData.sfx_spawn);
		} 

		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);

		// Listeners run before the position below is applied, so they see the position the object
		// had when Instantiate returned it.
		if (OnAlleyCreated!=null) {
			OnAlleyCreated (go);
		}

		go.transform.position = position;
	}

	/// <summary>
	/// Same as the overload above, except that a missing saved level falls back to a
	/// default-constructed OS_UnitLevel rather than an int level.
	/// </summary>
	public void doAllyExtraSpawn(OS_LifeMover.UNIT_TYPE spawn_type,bool playSpawnSound,Vector3 position) {
		GameObject go = ObjectPoolController.Instantiate (((SpawnInfo)alliesSpawn [spawn_type.ToString ()]).spawnPrefab);
		OS_Follower follower  = go.GetComponent<OS_Follower> ();
		follower.extraUnit = true;
		follower.consumingCP = false;
		follower.spawndFromBehindCommander = false;



		OS_PD_UnitLevel unitLevelData = OS_PlayerData.instance.getUnit (spawn_type.ToString ());
		OS_UA_Unit unitAbilityData = OS_UnitAbilityManager.instance.getUnit (spawn_type.ToString ());
		follower.forceType = unitAbilityData.force_type;
		if (unitLevelData != null) {
			copyUnitLevel (unitLevelData.unit_level, follower);
		} else {
			copyUnitLevel (new OS_UnitLevel(), follower);
		}

		if (playSpawnSound && !unitAbilityData.sfx_spawn.Equals (string.Empty)) {
			AudioController.Play (unitAbilityData.sfx_spawn);
		} 

		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);

		if (OnAlleyCreated!=null) {
			OnAlleyCreated (go);
		}

		go.transform.position = position;
	}


	/// <summary>
	/// Support variant: marks the unit as coming from behind the commander and leaves its position
	/// as Instantiate set it.
	/// </summary>
	public void doAllyExtraSupportSpawn(OS_LifeMover.UNIT_TYPE spawn_type,bool playSpawnSound) {
		GameObject go = ObjectPoolController.Instantiate (((SpawnInfo)alliesSpawn [spawn_type.ToString ()]).spawnPrefab);
		OS_Follower follower  = go.GetComponent<OS_Follower> ();
		follower.extraUnit = true;
		follower.consumingCP = false;
		follower.spawndFromBehindCommander = true;



		OS_PD_UnitLevel unitLevelData = OS_PlayerData.instance.getUnit (spawn_type.ToString ());
		OS_UA_Unit unitAbilityData = OS_UnitAbilityManager.instance.getUnit (spawn_type.ToString ());
		follower.forceType = unitAbilityData.force_type;
		if (unitLevelData != null) {
			copyUnitLevel (unitLevelData.unit_level, follower);
		} else {
			copyUnitLevel (new OS_UnitLevel(), follower);
		}

		if (playSpawnSound && !unitAbilityData.sfx_spawn.Equals (string.Empty)) {
			AudioController.Play (unitAbilityData.sfx_spawn);
		} 

		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);

		if (OnAlleyCreated!=null) {
			OnAlleyCreated (go);
		}

	}
	/// <summary>
	/// Standard ally spawn. It expects OS_PlayerData to hold an entry for the type, since
	/// unit_level is read from it directly.
	/// </summary>
	public void doAllySpawn(OS_LifeMover.UNIT_TYPE spawn_type,bool playSpawnSound){
		GameObject go = ObjectPoolController.Instantiate (((SpawnInfo)alliesSpawn [spawn_type.ToString ()]).spawnPrefab);
		OS_Follower follower  = go.GetComponent<OS_Follower> ();
		OS_UA_Unit unitAbilityData = OS_UnitAbilityManager.instance.getUnit (spawn_type.ToString ());
		follower.forceType = unitAbilityData.force_type;

		OS_PD_UnitLevel unitLevelData = OS_PlayerData.instance.getUnit (spawn_type.ToString ());
		copyUnitLevel (unitLevelData.unit_level, follower);
		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);
		if (OnAlleyCreated!=null) {
			OnAlleyCreated (go);
		}
	}

	/// <summary>
	/// Skill-summoned ally: stores the ability data in follower.ua, skips the CP cost and prefers
	/// the saved level over the int level. It announces the unit, then plays its sound and moves it
	/// to pos.
	/// </summary>
	public void doSkillAllySpawn(OS_LifeMover.UNIT_TYPE spawn_type,bool playSpawnSound,int level,Vector3 pos) {
		print ("spawn:" + spawn_type.ToString());
		GameObject go = ObjectPoolController.Instantiate (((SpawnInfo)alliesSpawn [spawn_type.ToString ()]).spawnPrefab);
		OS_Follower follower  = go.GetComponent<OS_Follower> ();
		follower.ua = OS_UnitAbilityManager.instance.getUnit (spawn_type.ToString ());
		follower.consumingCP = false;

		OS_PD_UnitLevel unitLevelData = OS_PlayerData.instance.getUnit (spawn_type.ToString ());
		OS_UA_Unit unitAbilityData = OS_UnitAbilityManager.instance.getUnit (spawn_type.ToString ());
		follower.forceType = unitAbilityData.force_type;
		if (unitLevelData != null) {
			copyUnitLevel (unitLevelData.unit_level, follower);
		} else {
			copyUnitLevel (level, follower);
		}
		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);

		if (OnAlleyCreated!=null) {
			OnAlleyCreated (go);
		}
		print (spawn_type + ": spawn sound: " + follower.ua.sfx_spawn);
		if (playSpawnSound && !follower.ua.sfx_spawn.Equals (string.Empty)) {
			AudioController.Play (follower.ua.sfx_spawn);
		} 
		go.transform.position = pos;
	}

	/// <summary>
	/// Spawns an enemy at the dummy's position and rotation with the dummy's unitLevel, which
	/// OS_SurvivalController randomizes just before each call. It returns the object so callers can
	/// adjust it further.
	/// </summary>
	public GameObject doEnemySpawn(OS_LifeMover.ENEMY_UNIT_TYPE spawn_type,OS_DummyEnemy dummy){
		GameObject go = ObjectPoolController.Instantiate (((SpawnInfo)enemiesSpawn [spawn_type.ToString ()]).spawnPrefab,dummy.transform.position,dummy.transform.rotation);
		OS_Follower follower  = go.GetComponent<OS_Follower> ();
		copyUnitLevel (dummy.unitLevel, follower);
		follower.overallLevel = (int)OS_GameUtil.getOverallLevel (follower.unitLevel);
		if (OnEnemyCreated!=null) {
			OnEnemyCreated (go);
		}

		return go;
	}

	/// <summary>
	/// Both overloads pass the level to OS_Follower.setUnitLevel; the int form passes a single
	/// level number.
	/// </summary>
	public void copyUnitLevel(OS_UnitLevel src,OS_Follower follower) {
		follower.setUnitLevel (src);
	}
	public void copyUnitLevel(int lv,OS_Follower follower) {
		follower.setUnitLevel (lv);
	}

}
