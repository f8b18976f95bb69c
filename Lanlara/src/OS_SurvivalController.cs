/*
 * Runs survival mode: after a level loads it spawns enemy waves at random spawn points, counts
 * enemy kills, and signals game over when the commander is lost. A stack-based coroutine FSM
 * alternates between two states. State_Spawn runs one wave described by wavesInfo, and
 * State_Ideling waits until enemy numbers fall to that wave's minCnt. Each squad is spawned
 * through OS_SpawnManager.doEnemySpawn, using a spawn dummy whose unitLevel is randomized first.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class OS_SurvivalController : MonoBehaviour {
	public enum STATE {
		spawning=0,
		idleing
	}

	/// <summary>
	/// ObscuredInt from the anti-cheat library masks the count in memory; it is incremented only
	/// for enemy-side deaths.
	/// </summary>
	public ObscuredInt killCnt = 0;
	public List<OS_SurvivalEnemySquad> squads;
	public List<OS_DummyEnemy> spawnDummies;

	public static OS_SurvivalController instance;

	public List<OS_SurvivalWaveInfo> wavesInfo;
	private OS_SurvivalWaveInfo currentWave;
	public int waveIndex = 0;
	private int enemyCnt;

	public static event System.Action<int> OnKillCntUpdated;
	public static event System.Action OnSurvivalGameOver;

	public delegate IEnumerator StateDelegator();
	protected StateDelegator fsm;
	private Stack<StateDelegator> stack;

	public STATE state;

	void OnEnable () {
		OS_ForcesController.OnForceDestroyed += onForceDestroyed;
		OS_ForcesController.OnForceRemoved += onForceRemoved;
		OS_GameController.OnLoadLevelFinished += HandleOnLoadLevelFinished;
	}
	void OnDisable(){
		OS_ForcesController.OnForceDestroyed -= onForceDestroyed;
		OS_ForcesController.OnForceRemoved -= onForceRemoved;
		OS_GameController.OnLoadLevelFinished -= HandleOnLoadLevelFinished;
	}

	void onForceRemoved(OS_LifeMover f) {
		checkSurvivalGameOver (f);
	}

	void onForceDestroyed (OS_LifeMover f)
	{
		if (f.forceSide == OS_LifeMover.FORCE_SIDE.enemy) {
			killCnt++;
			if (OnKillCntUpdated != null) {
				OnKillCntUpdated (killCnt);
			}
		}
		checkSurvivalGameOver (f);
	}

	private void checkSurvivalGameOver(OS_LifeMover f) {
		// Game over fires when the commander is already gone, or when the removed or destroyed
		// mover is the commander's own OS_LifeMover. Any other loss only updates the kill count.
		if (OS_ForcesController.instance.commander == null || OS_ForcesController.instance.commander.GetComponent<OS_LifeMover> () == f) {
			if (OnSurvivalGameOver != null) {
				OnSurvivalGameOver ();
			}
		}
	}

	void Awake () {
		instance = this;
	}
	void HandleOnLoadLevelFinished ()
	{
		// Each load restarts from the first wave and rescans spawn points before the FSM starts in
		// State_Spawn.
		waveIndex = 0;
		setSpawnLocations ();
		StartCoroutine(StartFSM(State_Spawn));
	}

	void setSpawnLocations() {
		OS_SurvivalSpawnLocations spawnLocations = FindObjectOfType<OS_SurvivalSpawnLocations> ();
		if (spawnLocations != null) {
			spawnDummies = new List<OS_DummyEnemy> ();
			// Passing false skips inactive children, so disabled dummies never become spawn
			// points.
			foreach(OS_DummyEnemy dummy in spawnLocations.GetComponentsInChildren<OS_DummyEnemy> (false)) {
				spawnDummies.Add (dummy);
			}
		}
	}

	private int getSquadIndex() {
		// Draws random squads until it gets one whose minWaveIndex is at most the current
		// waveIndex, which keeps later squads out of early waves. The int Random.Range excludes
		// squads.Count, so the index stays in range.
		int index = UnityEngine.Random.Range (0, squads.Count);
		while (squads [index].minWaveIndex > this.waveIndex) {
			index = UnityEngine.Random.Range (0, squads.Count);
		}
		return index;
	}

	IEnumerator spawn () {
		int unitLevel = currentWave.unitLevel;
		int level_random = currentWave.unitLevelRandom;
		// Each group spawns this many squads, which makes one squad per genInterval tick.
		int spawn_random_group_cnt = 1;
		int spawn_group_cnt = currentWave.genCnt;
		float spawn_interval = currentWave.genInterval;

		while (spawn_group_cnt > 0) {

			yield return new WaitForSeconds (spawn_interval);
			// While the state is not spawning, the loop yields a frame without counting the group
			// down.
			if (state == STATE.spawning) {
				int stay = spawn_random_group_cnt;
				while (stay > 0) {
					int random_pos = UnityEngine.Random.Range (0, spawnDummies.Count);
					OS_DummyEnemy dmy = spawnDummies [random_pos];
					// Each stat is drawn from unitLevel-level_random up to
					// unitLevel+level_random-1, because the int maximum is exclusive, then clamped
					// to 0..10000. For example, unitLevel 5 with random 2 gives 3 to 6. The dummy
					// is shared, so its levels are rewritten before every squad.
					dmy.unitLevel.aAttackPowerLevel = Mathf.Clamp (Random.Range (unitLevel - level_random, unitLevel + level_random), 0, 10000);
					dmy.unitLevel.aMovingSpeedLevel = Mathf.Clamp (Random.Range (unitLevel - level_random, unitLevel + level_random), 0, 10000);
					dmy.unitLevel.aDeffenseLevel = Mathf.Clamp (Random.Range (unitLevel - level_random, unitLevel + level_random), 0, 10000);
					dmy.unitLevel.aAttackRangeLevel = Mathf.Clamp (Random.Range (unitLevel - level_random, unitLevel + level_random), 0, 10000);
					dmy.unitLevel.aFireSpeedLevel = Mathf.Clamp (Random.Range (unitLevel - level_random, unitLevel + level_random), 0, 10000);

					int squadIndex = getSquadIndex();
					foreach(OS_LifeMover.ENEMY_UNIT_TYPE u in squads[squadIndex].members) {
						GameObject go = OS_SpawnManager.instance.doEnemySpawn (u, dmy);
						// Every survival enemy is flagged as in a boss group on its OS_StackFSM.
						go.GetComponent<OS_StackFSM> ().isInBossGroup = true;
					}

					stay--;
					yield return new WaitForSeconds (currentWave.squadGenInterval);
				}
				spawn_group_cnt--;
			} else {
				yield return null;
			}
		}

		// After the last group, waits three seconds of real time, which Time.timeScale does not
		// stretch, before the wave counts as done.
		double time = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - time < 3) {
			yield return null;
		}
	}

	public IEnumerator StartFSM (StateDelegator initialState)
	{
		stack = new Stack<StateDelegator> ();
		pushState (initialState);
		fsm = getCurrentState ();

		while (fsm != null) {
			yield return StartCoroutine (fsm ());
			fsm = getCurrentState ();
		}
	}

	public void popState ()
	{
		stack.Pop ();
	}

	public void pushState (StateDelegator state)
	{
		if (getCurrentState () != state) {
			stack.Push (state);
		}
	}

	public StateDelegator getCurrentState ()
	{
		return stack.Count > 0 ? stack.Peek () : null;
	}

	public List<OS_SurvivalEnemySquad> squadToGen;
	void pickSquads() {
		
		squadToGen = new List<OS_SurvivalEnemySquad> ();
		// Picks random eligible squads until their summed member counts reach genCnt. For example,
		// genCnt 5 with squads of 3 gives two squads and 6 units.
		int needed_unit_cnt = currentWave.genCnt;

		while (needed_unit_cnt > 0) {
			int squadIndex = getSquadIndex();
			OS_SurvivalEnemySquad squad = squads[squadIndex];

			squadToGen.Add (squad);

			needed_unit_cnt -= squad.members.Count;
		}
	}

	#region FSM
	IEnumerator State_Spawn() {
		state = STATE.spawning;
		print (state);
		while (true) {
			currentWave = wavesInfo [waveIndex];
			pickSquads ();
			yield return StartCoroutine (spawn ());
			waveIndex++;
			// Past the last wave the index stays on it, so with 3 waves the third repeats for the
			// rest of the game.
			if (waveIndex >= wavesInfo.Count) {
				waveIndex = wavesInfo.Count - 1;
			}
			// Hands off by pushing the idle state and ending, so StartFSM runs State_Ideling next.
			// Each transition adds one entry to the stack.
			pushState (State_Ideling);
			break;
		}
	}
	IEnumerator State_Ideling() {
		state = STATE.idleing;
		print (state);
		while (true) {
			// Checks each frame until live enemies drop to the current wave's minCnt or fewer,
			// then hands back to State_Spawn.
			if (min_number_reached ()) {
				pushState (State_Spawn);
				break;
			}
			yield return null;
		}
	}
	#endregion

	bool max_number_reached() {
		return OS_ForcesController.instance.enemiesCount () >= 10;
	}

	bool min_number_reached() {
		return  OS_ForcesController.instance.enemiesCount () <= this.currentWave.minCnt;
	}
}
