/*
 * Runs one battle scene from setup to result screen. Start loads the level additively, then spawns
 * the player's side: either one commander plus an optional helper, or, in VS mode, two full teams
 * whose starting totals are stored in challenger and challengee. The controller then listens to
 * force-removed and force-destroyed events, and checkGameOver decides whether the mission is won
 * or lost. Survival and run modes end instead through their own controllers' game-over events.
 * Every end path sets IsGameOver, raises static events and starts a result coroutine. That
 * coroutine restores 1x speed, loads a result panel, sums skill bonuses, sends a result through
 * GameResultReporter, destroys the reporter and shows the results. The static instance set in
 * Awake is how other components reach this controller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorroRix;
using GameAnalyticsSDK;

/// <summary>
/// Overrides the back-button hook of UIMCSBaseWin to open the pause menu, and calls the base
/// OnEnable and OnDisable so the base class's own setup still runs.
/// </summary>
public class OS_GameController : UIMCSBaseWin
{
	/// <summary>
	/// Assigned in Awake, so the last controller to wake wins. Nothing in this class clears it.
	/// </summary>
	public static OS_GameController instance;

	/// <summary>
	/// Parent for every object reported by OS_SpawnManager.OnEnemyCreated.
	/// </summary>
	public Transform enemyContainer;
	/// <summary>
	/// Parent for allies from OnAlleyCreated, but only while OS_ForcesController has a commander.
	/// electSecondaryCommander searches the children of this container.
	/// </summary>
	public Transform alliesContainer;
	public Transform pickupContainer;
	public Transform breakablesContainer;
	public Transform propContainer;
	public Camera gameMainCam;
	public Camera gameGUICam;

	/// <summary>
	/// Counts from the first Update, including the frames spent loading the level, and this class
	/// never resets it.
	/// </summary>
	public float playTime;

	/// <summary>
	/// Every message added here passes hudTextColor and 1f.
	/// </summary>
	public HUDText hudText;
	public Color hudTextColor;
	/// <summary>
	/// Created only in VS mode in Start. The unit and HP totals are filled once after both teams
	/// spawn, and the remaining values are filled by updateVSPlayers at the end.
	/// </summary>
	public OS_VSPlayer challenger;
	public OS_VSPlayer challengee;

	/// <summary>
	/// Shown only when a helper commander is spawned at the start of a non-VS battle. Otherwise it
	/// is hidden.
	/// </summary>
	public OS_UI_PanelHelpUserInfoHUD pnlHelpUserInfoHud;

	/// <summary>
	/// Set in Start before anything spawns, and read afterwards by checkGameOver and the pause-quit
	/// handler.
	/// </summary>
	public bool isVSMode;
	
	/// <summary>
	/// These events are static, so subscribers must remove themselves. Every raise site in this
	/// class checks for null first.
	/// </summary>
	public static event System.Action<Vector3> OnControlTargetPositionUpdated;
	public static event System.Action<Transform> OnControlAttackTargetUpdated;
	public static event System.Action<OS_Commander> OnNewCommanderElected;
	public static event System.Action OnLoadLevelFinished;
	public static event System.Action OnGameStarted;
	public static event System.Action OnGameEnded;
	public static event System.Action OnRequestSnapshot;
	public static event System.Action OnMissionFailed;
    /// <summary>
    /// Together with OnScoreDidSubmit, brackets the sendGameResult call in each result coroutine.
    /// </summary>
    public static event System.Action OnScoreWillSubmit;
    public static event System.Action OnScoreDidSubmit;
	public static event System.Action<TIME_MOD> OnTimeModUpdated;

	/// <summary>
	/// Guards createRequestCommander against a second spawn. It also makes the mission-complete and
	/// survival results report cleared as true.
	/// </summary>
	private bool requestCommanderSpawned = false;

	[HideInInspector]
	public OS_Commander commander_leader_1p;
	[HideInInspector]
	public OS_Commander request_commander;
	[HideInInspector]
	public OS_Commander commander_leader_2p;

	/// <summary>
	/// setTimeNormal, setTimeNormalHalf and setTimeNormalDouble map these values to Time.timeScale
	/// 1, 1.5 and 2.
	/// </summary>
	public enum TIME_MOD{
		speed_1x,
		speed_1_5x,
		speed_2x,

	}
	
	/// <summary>
	/// Start sets it to false once the forces exist, and every end path sets it to true. All end
	/// paths except forceClear test it first, so only the first result coroutine runs.
	/// </summary>
	public bool IsGameOver{get;set;}
	/// <summary>
	/// Each back press starts a new coGamePauseMenu coroutine, which creates another pause box.
	/// </summary>
	protected override void HandleOnBackButtonPressed ()
	{
		onClickGamePauseMenu();
	}

	/// <summary>
	/// Runs before Start, so other objects can already use instance in their own Start.
	/// </summary>
	void Awake()
	{
		// Keeps the device screen from dimming during play. This class never restores the setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		instance = this;

		print("create commander done");
		// In survival mode the survival controller is created here, before Start. Its
		// OnSurvivalGameOver event is handled by HandleOnSurvivalGameOver, which OnEnable
		// subscribes.
		if(OS_TeamManager.instance.shouldStartSurvivalMode())
			{
				Instantiate(Resources.Load("System/SurvivalController") as GameObject);
			}
	}

	/// <summary>
	/// Stored as a Vector2, so the z of any assigned position is dropped and ControlTargetPosition
	/// always returns z = 0.
	/// </summary>
	private Vector2 _targetPosition;
	private Transform _attackTarget;
	/// <summary>
	/// Counts enemies removed without being destroyed while the game is not over. getMissedEnemyCnt
	/// returns it.
	/// </summary>
	private int enemyRemovedCnt = 0;

	/// <summary>
	/// Looked up in Start after the level loads and forces spawn. isStageCleared reads its child
	/// count.
	/// </summary>
	private OS_EditorEnemyGroup enemySpwanGroup;
	/// <summary>
	/// Set once the pause menu's quit is chosen. It stops checkGameOver from electing a new
	/// commander while every ally is being killed.
	/// </summary>
	private bool forceQuit=false;

	public bool isBattleActive()
	{
		// The battle counts as active for 5 seconds after the last enemy hit; onEnemyHit resets
		// the countdown.
		return battleActiveTimer > 0;
	}
	/// <summary>
	/// Counts down in scaled time, so at 2x speed the 5 seconds set by onEnemyHit last about 2.5
	/// real seconds.
	/// </summary>
	private float battleActiveTimer = 0;
	private TIME_MOD timeMod;

	void Update()
	{
		// playTime uses scaled deltaTime, so at 2x speed it runs twice as fast as wall-clock time.
		// It feeds clear rank and reported play time.
		playTime += Time.deltaTime;

		// On its last frame the timer can drop a little below zero. isBattleActive only tests for
		// a value above zero.
		if(battleActiveTimer > 0){
			battleActiveTimer-=Time.deltaTime;
		}
	}

	/// <summary>
	/// Unity runs this Start as a coroutine. The order is: enable spawning, load the level, raise
	/// OnLoadLevelFinished, spawn forces, start music, find the enemy group, clear IsGameOver,
	/// raise OnGameStarted, then run the coaches.
	/// </summary>
	IEnumerator Start()
	{
		// Spawning is switched on here only when no tutorial controller exists. With a tutorial,
		// CanSpawn is not touched here.
		if(OS_TutorialController.instance == null)
		{
			OS_SpawnManager.instance.CanSpawn = true;
		}
		// The tutorial always forces the non-VS path, even when the team manager asks for VS mode.
		isVSMode = OS_TeamManager.instance.shouldStartVsMode() && !OS_GameUtil.isTutorial();

		print("vsmode:"+isVSMode);
		print("begin loadLevel");
		// The level must finish loading before spawning, because spawn locations and OS_Level live
		// in the level scene.
		yield return StartCoroutine(loadLevel());
		// Raised in run mode too, where loadLevel exits at once without loading anything.
		if(OnLoadLevelFinished != null)
		{
			OnLoadLevelFinished();
		}
		print("loadLevel done");

		hudText.Add (TextManager.GetText("HUD_TEXT_DESTROY_THEM_ALL"), hudTextColor, 1f);

		if(isVSMode)
		{
			print("create Team");
			challenger = new OS_VSPlayer();
			challengee = new OS_VSPlayer();
			// Both team coroutines spawn one object per frame, so the totals below are read only
			// after every unit of both sides exists.
			yield return StartCoroutine(coCreateMyTeam());
			// Totals are read only after both teams exist. The HP totals become the denominators
			// for rank and reward ratios.
			yield return StartCoroutine(coCreate2PTeam()); 

			challenger.uid = OS_Player.instance.uid;
			challengee.uid = OS_TeamManager.instance.other.uid;
			challenger.unit_total = OS_ForcesController.instance.alliesCount();
			challengee.unit_total = OS_ForcesController.instance.enemiesCount();

			challenger.hp_total = OS_ForcesController.instance.getAlliesTotalHP();
			challengee.hp_total = OS_ForcesController.instance.getEnemisTotalHP();

			// The helper HUD is hidden in VS because no helper commander is spawned there.
			pnlHelpUserInfoHud.gameObject.SetActive(false);
		}else{
			print("create commander");
			OS_Commander com = createCommanderNormal();
			// Waits one frame so the commander's created event can assign commander before the
			// helper looks up its leader.
			yield return null;

			// A helper commander is spawned only when a candidate with a non-empty id exists and
			// createOnGameStart is set. It is cleared after use.
			if(OS_RequestCommander.instance.requestCommander != null
				&& OS_RequestCommander.instance.requestCommander.commander_id != null
				&& !OS_RequestCommander.instance.requestCommander.commander_id.Equals(string.Empty)
				&& OS_RequestCommander.instance.createOnGameStart
				)
			{

				// The condition above guarantees requestCommander is set, which
				// createRequestCommander reads without checking.
				createRequestCommander();

				pnlHelpUserInfoHud.gameObject.SetActive(true);
				pnlHelpUserInfoHud.load();
				OS_RequestCommander.instance.reset();


			}else{
				pnlHelpUserInfoHud.gameObject.SetActive(false);
			}

		}


		// Music starts only outside the tutorial, the same test used for spawning above.
		if(OS_TutorialController.instance == null)
		{
			AudioController.PlayMusic("bgm_game");
		}
		enemySpwanGroup = FindObjectOfType<OS_EditorEnemyGroup>();
		// Before this point IsGameOver keeps its default of false, so a force event during loading
		// still reaches the game-over checks.
		IsGameOver = false;

		if(OnGameStarted != null)
		{
			OnGameStarted();
		}
		OSJoystickManager.instance.openBlind();

		// The coaches run one after another after a one-second delay. The first one that matches
		// stops the rest.
		yield return new WaitForSeconds(1f);

        MCSUI_INGAME_COACH[] coaches = FindObjectsOfType<MCSUI_INGAME_COACH>();
        foreach (var item in coaches)
        {
            yield return StartCoroutine(item.doCoach());
			if(item.isMatched){
				break;
			}
        }

	}

	/// <summary>
	/// Fills OS_RequestCommander with a random helper candidate, which Start later spawns when
	/// createOnGameStart is set. An empty commander_db makes the index 0 out of range.
	/// </summary>
	public void genRequestCommanderCandidate()
	{
		int commanderCount = OS_CommanderDB.instance.commander_db.Length;
		// Random.Range with ints excludes the max, so any index from 0 to count-1 can be picked.
		OS_DB_Commander newCommanderDB = OS_CommanderDB.instance.commander_db[UnityEngine.Random.Range(0, commanderCount)];
		// The candidate's exp is 75% to 100% of the commander's final exp.
		float exp = newCommanderDB.exp_final * UnityEngine.Random.Range(0.75f, 1);
		float specialLevel = UnityEngine.Random.Range(4f,7f);

		OS_RequestCommander.instance.requestCommander = new OS_PD_CommanderInfo();
		OS_RequestCommander.instance.requestCommander.commander_id = newCommanderDB.commander_id;
		OS_RequestCommander.instance.requestCommander.exp = exp;
		// Random.Range(4f,7f) truncated gives 4, 5 or 6, and 7 appears only at the exact top. The
		// clamp keeps the level within 4 to 6.
		OS_RequestCommander.instance.requestCommander.special_level = Mathf.Clamp( (int)specialLevel,4,6);
	}

	/// <summary>
	/// Raises OnLoadLevelFinished outside Start. Listeners get it once more on top of Start's own
	/// raise if both run.
	/// </summary>
	public void forceFireEventLoadLevelFinish()
	{
		if(OnLoadLevelFinished != null)
		{
			OnLoadLevelFinished();
		}
	}

	/// <summary>
	/// Spawns the helper at the player spawn point as an AI team member, copies exp and level from
	/// the candidate, and announces it on the HUD. requestCommander must be non-null before this is
	/// called.
	/// </summary>
	public void createRequestCommander()
	{
		print("onClickCreateRequestCommander");
		// The flag keeps the helper from spawning twice in one battle.
		if(!requestCommanderSpawned){
			OS_DB_Commander commanterDb = OS_CommanderDB.instance.getDB(OS_RequestCommander.instance.requestCommander.commander_id);
			OS_Commander requestCommander = createCommanderByCommanderId(OS_RequestCommander.instance.requestCommander.commander_id);
			
			requestCommander.exp 					= OS_RequestCommander.instance.requestCommander.exp;
			requestCommander.special_level 			= (int)OS_RequestCommander.instance.requestCommander.special_level;
			// Every spawn path in this class copies special_level into overallLevel.
			requestCommander.overallLevel			= requestCommander.special_level;

			requestCommander.playerControlled		= false;
			// The leader is whatever OS_ForcesController reports as commander at the time of the
			// call.
			requestCommander.leader 				= OS_ForcesController.instance.commander;
			requestCommander.control_mode			= OS_Commander.CONTROL_MODE.ai_team_member;

			requestCommanderSpawned = true;
			request_commander = requestCommander;
			// The helper is registered with the same manager whose skills list the result
			// coroutines sum into bonus totals.
			OS_SkillEffectiveManager.instance.add(OS_RequestCommander.instance.requestCommander.commander_id, (int)OS_RequestCommander.instance.requestCommander.special_level);

			// The "##" marker in the localized text is replaced with the helper's commander name.
			hudText.Add (TextManager.GetText("REQUEST_COMMANDER_ENTER").Replace("##", commanterDb.CommanderName), hudTextColor, 1f);
		}

	}

	/// <summary>
	/// For each leader entry it spawns the leader, then, outside boss battles, every non-leader
	/// commander and every unit under that leader. If the team lists more than one leader, the
	/// members and units are spawned again for each one. It yields one frame between spawns.
	/// </summary>
	IEnumerator coCreateMyTeam()
	{
		// Each member becomes a leader; commander_leader_1p ends up holding the last one spawned.
		foreach(OS_TeamMemberCommander com1 in OS_TeamManager.instance.my_team.commanders){
			// Only entries flagged as leader start a group here. Non-leaders are spawned in the
			// inner loop under the current leader.
			if(!com1.leader) continue;
			print("com1:"+com1.commander_id);

			// The player's own entries are spawned by inventory_id, which createCommander resolves
			// through OS_PlayerData.
			OS_Commander leader_com = createCommanderVSLeader(com1.inventory_id, com1.exp, com1.special_level);
			commander_leader_1p = leader_com;
			OS_LifeMover last_lm = leader_com;
			yield return null;
			
			// Boss battles spawn only the leaders, with no sub-commanders or units.
			if(GameProgressManager.GetInstance().isBoss)
			{
				print("vs support system disabled for boss battle");
			}else{

				foreach(OS_TeamMemberCommander com2 in OS_TeamManager.instance.my_team.commanders){
					if(com2.leader) continue;
					print("com2:"+com2.commander_id);

					createCommanderVSMember(com2.inventory_id, com2.exp, com2.special_level, leader_com);
					yield return null;

				}
								foreach(OS_TeamMemberUnit com3 in OS_TeamManager.instance.my_team.units){
					OS_UA_Unit unit = OS_UnitAbilityManager.instance.getUnit(com3.unit_id);
					
					for(int i=0; i<com3.count; i++)
					{
						// Each unit comes from its unit's path_unit resource and appears at the
						// player's commander spawn point.
						GameObject allie = (GameObject)Instantiate(Resources.Load(unit.path_unit), OS_SpawnLocations.instance.commanderSpawnLocation.position, OS_SpawnLocations.instance.commanderSpawnLocation.rotation);
						OS_Follower energy_unit = (OS_Follower)allie.GetComponent<OS_Follower>();
						// Each unit takes the DB row of the leader it belongs to.
						energy_unit.db_comander_defail = leader_com.db;
						energy_unit.setUnitLevel(com3.level);
						
						
						// The units form a chain: each one follows the previously spawned unit,
						// starting from the leader.
						energy_unit.leader = last_lm;
						energy_unit.creator = leader_com;
						energy_unit.spawndFromBehindCommander = false;
						// A unit counts as elite when its unit_type string equals the name of
						// UNIT_TYPE.POLICE_ARMY.
						energy_unit.elite = (unit.unit_type == OS_UnitAbilityManager.UNIT_TYPE.POLICE_ARMY.ToString());
						
						last_lm = energy_unit;
					}
					yield return null;
				}
				
			}


		}
	}

	/// <summary>
	/// Works like coCreateMyTeam for the opponent's team, but it has no boss check. Units are
	/// created through OS_SpawnManager.doVSUnitSpawn on the enemy side, not loaded from a resource
	/// path.
	/// </summary>
	IEnumerator coCreate2PTeam()
	{
		foreach(OS_TeamMemberCommander com1 in OS_TeamManager.instance.other.other_team.commanders){
			if(!com1.leader) continue;
			print("com1:"+com1.commander_id);

			// Opponent entries are spawned by commander_id through create2PCommander, not by
			// inventory id.
			OS_Commander leader_com = createCommander2PVSLeader(com1.commander_id, com1.exp, com1.special_level);
			commander_leader_2p = leader_com;

			OS_LifeMover last_lm = leader_com;
			yield return null;
			
			foreach(OS_TeamMemberCommander com2 in OS_TeamManager.instance.other.other_team.commanders){
				if(com2.leader) continue;
				print("com2:"+com2.commander_id);

				createCommander2PVSMember(com2.commander_id, com2.exp, com2.special_level, leader_com);
				yield return null;
			}

			foreach(OS_TeamMemberUnit com3 in OS_TeamManager.instance.other.other_team.units){
				print("com3:"+com3.unit_id);
				OS_UA_Unit unit = OS_UnitAbilityManager.instance.getUnit(com3.unit_id);
				
				for(int i=0; i<com3.count; i++)
				{
					// Enum.Parse is case-sensitive and throws when unit_id is not a name in
					// OS_LifeMover.UNIT_TYPE.
					GameObject allie = OS_SpawnManager.instance.doVSUnitSpawn((OS_LifeMover.UNIT_TYPE)Enum.Parse(typeof(OS_LifeMover.UNIT_TYPE), com3.unit_id), OS_LifeMover.FORCE_SIDE.enemy, com3.level);
					// The opponent's units are moved to commanderSpawnLocation, the same point
					// used by the player's side.
					allie.transform.position = OS_SpawnLocations.instance.commanderSpawnLocation.position;
					OS_Follower energy_unit = (OS_Follower)allie.GetComponent<OS_Follower>();
					energy_unit.db_comander_defail = leader_com.db;
					energy_unit.setUnitLevel(com3.level);
					// Opponent units are switched to the enemy side. Their commanders get the
					// ENEMY_FORCES layer in createCommander2PVSLeader.
					energy_unit.forceSide = OS_LifeMover.FORCE_SIDE.enemy;

					energy_unit.leader = last_lm;
					energy_unit.creator = leader_com;
					energy_unit.spawndFromBehindCommander = false;
					energy_unit.elite = (unit.unit_type == OS_UnitAbilityManager.UNIT_TYPE.POLICE_ARMY.ToString());

					last_lm = energy_unit;
				}
				yield return null;
			}
		}

	}

	/// <summary>
	/// A null leader marks this commander as the head of its chain. It is player-controlled in
	/// realistic mode.
	/// </summary>
	OS_Commander createCommanderVSLeader(string inventory_id, float exp, int special_level)
	{
		OS_Commander com = createCommander(inventory_id);
		com.exp 				= exp;
		com.special_level 		= special_level;
		com.overallLevel		= special_level;

		com.leader 				= null;

		com.playerControlled	= true;
		com.control_mode		= OS_Commander.CONTROL_MODE.player_realistic;
		return com;
	}

	/// <summary>
	/// Makes an AI follower of the given leader on the player's side.
	/// </summary>
	void createCommanderVSMember(string commander_id, float exp, int special_level, OS_Mover leader)
	{
		OS_Commander com = createCommander(commander_id);
		
		com.exp 				= exp;
		com.special_level 		= special_level;
		com.overallLevel		= special_level;

		com.leader 				= leader;

		com.playerControlled	= false;
		com.control_mode		= OS_Commander.CONTROL_MODE.ai_team_member;
	}
	

	/// <summary>
	/// Unlike createCommander2PVSLeader, this sets neither layer nor forceSide, so those stay as
	/// the vs2p prefab defines them.
	/// </summary>
	void createCommander2PVSMember(string commander_id, float exp, int special_level, OS_Mover leader)
	{
		OS_Commander com = create2PCommander(commander_id);
		
		com.exp 				= exp;
		com.special_level 		= special_level;
		com.overallLevel		= special_level;
	
		com.leader 				= leader;
		

		com.playerControlled	= false;
		com.control_mode		= OS_Commander.CONTROL_MODE.ai_team_member;
	}
	/// <summary>
	/// control_mode is not set here, so the opponent leader keeps the prefab's mode, and
	/// playerControlled is switched off.
	/// </summary>
	OS_Commander createCommander2PVSLeader(string commander_id, float exp, int special_level)
	{
		OS_Commander com = create2PCommander(commander_id);
		com.exp 				= exp;
		com.special_level 		= special_level;
		com.overallLevel		= special_level;

		com.leader 				= null;
		
		com.gameObject.layer 	= LayerMask.NameToLayer("ENEMY_FORCES");
		com.forceSide			= OS_LifeMover.FORCE_SIDE.enemy;
		
		com.playerControlled	= false;
		return com;
	}

	/// <summary>
	/// Spawns the player's primary commander. Its level is SpecialLevelEffective truncated to int,
	/// so for example 5.8 becomes 5. Its skill info is registered for the result bonus totals.
	/// </summary>
	OS_Commander createCommanderNormal()
	{
		string inventory_id = OS_PlayerData.instance.primaryCommanderInventoryId;
		OS_Commander com = createCommander(inventory_id);
		com.exp = OS_PlayerData.instance.getCommander(inventory_id).exp;
		OS_PD_CommanderInfo commanderInfo = OS_PlayerData.instance.getCommander(inventory_id);
		com.special_level = (int)( commanderInfo.SpecialLevelEffective );
		com.overallLevel = com.special_level;
		com.playerControlled = true;
		OS_SkillEffectiveManager.instance.add(commanderInfo);
		return com;
	}

	/// <summary>
	/// Resolves an inventory id to a commander id through player data, then to a DB row, then to a
	/// prefab. For example, a prefab_path of "Assets/Resources/Units/A.prefab" loads "Units/A". The
	/// inventory id must exist in OS_PlayerData.
	/// </summary>
	OS_Commander createCommander(string commander_inventory_id)
	{
		string commander_id = OS_PlayerData.instance.getCommander(commander_inventory_id).commander_id;
		OS_DB_Commander commanterDb = OS_CommanderDB.instance.getDB(commander_id);

		// prefab_path is stored as an asset path, so the Resources root and extension are stripped
		// before calling Resources.Load.
		var df = ((Instantiate(Resources.Load( commanterDb.prefab_path.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty) ) as GameObject, OS_SpawnLocations.instance.commanderSpawnLocation.position, OS_SpawnLocations.instance.commanderSpawnLocation.rotation))as GameObject).GetComponent<OS_Commander>();
		df.db = commanterDb;
		print(string.Format("createCommander:{0}/{1}", commanterDb.prefab_path, commander_id) );

		return df;
	}

	/// <summary>
	/// Same spawn as createCommander, but it starts from a commander id and skips the player-data
	/// lookup.
	/// </summary>
	OS_Commander createCommanderByCommanderId(string commander_id)
	{
		OS_DB_Commander commanterDb = OS_CommanderDB.instance.getDB(commander_id);

		var df = ((Instantiate(Resources.Load( commanterDb.prefab_path.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty) ) as GameObject, OS_SpawnLocations.instance.commanderSpawnLocation.position, OS_SpawnLocations.instance.commanderSpawnLocation.rotation))as GameObject).GetComponent<OS_Commander>();
		
		df.db = commanterDb;

		print(string.Format("createCommander:{0}/{1}", commanterDb.prefab_path, commander_id) );


		return df;
	}

	OS_Commander create2PCommander(string commander_id)
	{
		print("create2PCommander:"+commander_id);
		OS_DB_Commander commanterDb = OS_CommanderDB.instance.getDB(commander_id);
		
		// The opponent uses a separate VS prefab and a separate spawn point.
		var df = ((Instantiate(Resources.Load( commanterDb.prefab_path_vs2p.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty) ) as GameObject, OS_SpawnLocations.instance.vs2PCommanderSpawnLocation.position, OS_SpawnLocations.instance.vs2PCommanderSpawnLocation.rotation))as GameObject).GetComponent<OS_Commander>();
		df.db = commanterDb;
		print(string.Format("createCommander:{0}/{1}", commanterDb.prefab_path_vs2p, "vs2p_"+commander_id) );
		
		return df;
	}

	/// <summary>
	/// Every subscription here is removed in OnDisable. The events are static, so without that a
	/// disabled or destroyed controller would still be called.
	/// </summary>
	void OnEnable()
	{
		OS_Commander.OnCommanderCreated 	+= onCommandCreated;
		OS_SpawnManager.OnAlleyCreated 		+= onAlleyCreated;
		OS_SpawnManager.OnEnemyCreated 		+= onEnemyCreated;
		
		OS_Commander.OnCommanderLevelUp		+= onCommanderLevelUp;
		OS_Player.OnPlayerLevelUp			+= onPlayerLevelUp;
		
		OS_ForcesController.OnForceDestroyed	+= onForceDestroyed;
		OS_ForcesController.OnForceRemoved	+= onForceRemoved;

		GamePausePanelController.OnGamePauseGameQuit += HandleOnGamePauseGameQuit;

		OS_SpawnManager.OnVsUnitCreated += HandleOnVsUnitCreated;

		OS_GameAchievementManager.OnItemAquired += HandleOnItemAquired;

		OS_SurvivalController.OnSurvivalGameOver += HandleOnSurvivalGameOver;
		OS_RunController.OnRunGameOver += HandleOnRunGameOver;
        base.OnEnable();
    }

	void OnDisable()
	{
		OS_Commander.OnCommanderCreated 	-= onCommandCreated;
		OS_SpawnManager.OnAlleyCreated 		-= onAlleyCreated;
		OS_SpawnManager.OnEnemyCreated 		-= onEnemyCreated;
		
		OS_Commander.OnCommanderLevelUp		-= onCommanderLevelUp;
		OS_Player.OnPlayerLevelUp			-= onPlayerLevelUp;
		
		OS_ForcesController.OnForceDestroyed-= onForceDestroyed;
		OS_ForcesController.OnForceRemoved	-= onForceRemoved;

		GamePausePanelController.OnGamePauseGameQuit -= HandleOnGamePauseGameQuit;

		OS_SpawnManager.OnVsUnitCreated -= HandleOnVsUnitCreated;

		OS_GameAchievementManager.OnItemAquired -= HandleOnItemAquired;

		OS_SurvivalController.OnSurvivalGameOver -= HandleOnSurvivalGameOver;
		OS_RunController.OnRunGameOver -= HandleOnRunGameOver;

        base.OnDisable();
    }
	
	/// <summary>
	/// In run mode nothing loads. Otherwise the level scene is added to the current scene, and the
	/// coroutine finishes when the async load completes.
	/// </summary>
	IEnumerator loadLevel()
	{
		print("loadLevel");
		if(OS_GameUtil.isRun())
			yield break;

		OS_LevelInfo levelInfo = OS_LevelResourceManager.instance.activeLevelInfo;
		if (FindObjectOfType<OS_Level>() == null)
		{
            string levelPath = levelInfo.Level_path.Replace("Resources/", string.Empty).Replace(".prefab", string.Empty);
            print("loading..." + levelPath);

            // The level is loaded by id, not by the path built above. Loading is skipped when an
            // OS_Level is already in the scene.
            AsyncOperation async = Application.LoadLevelAdditiveAsync(levelInfo.Level_id);
            yield return async;
        }
		else
		{
            print("skip load level");

        }
		
	}


	/// <summary>
	/// The setter raises OnControlTargetPositionUpdated on every assignment, even when the value is
	/// the same.
	/// </summary>
	public Vector3 ControlTargetPosition
	{
		get
		{
			return _targetPosition;
		}
		set
		{
			_targetPosition = value;
			if(OnControlTargetPositionUpdated != null){OnControlTargetPositionUpdated(_targetPosition);}

		}
	}
	/// <summary>
	/// Each assignment creates a new crosshair through OS_EffectManager.
	/// </summary>
	public Transform ControlAttackTarget
	{
		get
		{
			return _attackTarget;
		}
		set
		{
			_attackTarget = value;
			// The setter dereferences value, so a null target throws. The crosshair is parented to
			// the target so it follows it.
			OS_EffectManager.instance.genAttackCrossHair(_attackTarget.position).parent = _attackTarget;
			
			if(OnControlAttackTargetUpdated != null){OnControlAttackTargetUpdated(_attackTarget);}
		}
	}

	/// <summary>
	/// hp and cp items each play an effect on the unit that picked them up. Other item types are
	/// ignored.
	/// </summary>
	void HandleOnItemAquired (OS_LifeMover lifeMover, OS_Item item)
	{
		if(item.item_type == OS_Item.ITEM_TYPE.hp){
			// The effect is created at the origin, then parented and zeroed so that it sits on the
			// picker.
			GameObject ef = OS_EffectManager.instance.genFx("fx_item_get_hp", Vector3.zero);
			ef.transform.parent = lifeMover.transform;
			ef.transform.localPosition = Vector3.zero;
			// Pickups always refill the player's commander, not the unit that picked them up.
			if(OS_ForcesController.instance.commander != null)
			{
				OS_ForcesController.instance.commander.chargeFullLife();
				hudText.Add (TextManager.GetText("HUD_TEXT_ITEM_GET_LIFE"), hudTextColor, 1f);
			}
		}else if(item.item_type == OS_Item.ITEM_TYPE.cp){
			GameObject ef = OS_EffectManager.instance.genFx("fx_item_get_cp", Vector3.zero);
			ef.transform.parent = lifeMover.transform;
			ef.transform.localPosition = Vector3.zero;
			if(OS_ForcesController.instance.commander != null)
			{
				OS_ForcesController.instance.commander.chargeFullCP();
				hudText.Add (TextManager.GetText("HUD_TEXT_ITEM_GET_CP"), hudTextColor, 1f);
			}
		}
	}

	/// <summary>
	/// The count is raw, not a ratio. getClearRank compares it with the level's allowedMissCount
	/// thresholds.
	/// </summary>
	public int getMissedEnemyCnt()
	{
		return enemyRemovedCnt;
	}

	/// <summary>
	/// Ally removals are ignored here. Only destruction, through onForceDestroyed, can end the game
	/// for the player's side.
	/// </summary>
	void onForceRemoved(OS_LifeMover f)
	{
		if(!IsGameOver)
		{
			if(f.forceSide == OS_LifeMover.FORCE_SIDE.enemy)
			{

				// Enemies removed without being destroyed count as missed. That count drives the
				// miss stars in getClearRank.
				enemyRemovedCnt ++;
				checkGameOver(f);
			}
		}
	}
	/// <summary>
	/// No IsGameOver test is needed here, because checkGameOver makes every decision itself.
	/// </summary>
	void onForceDestroyed(OS_LifeMover f)
	{	
		checkGameOver(f);
	}

	/// <summary>
	/// The time scale is reset before the guard, so even a repeated event returns the game to 1x
	/// speed.
	/// </summary>
	void HandleOnSurvivalGameOver ()
	{
        setTimeNormal();
		if(!IsGameOver) { 
            IsGameOver = true;

            if(OnRequestSnapshot != null)
            {
                OnRequestSnapshot();
            }

            if(OnMissionFailed != null)
            {
                OnMissionFailed();
            }

            if(OnGameEnded != null)
            {
                OnGameEnded();
            }
            
            StartCoroutine(doSurvivalGameOver());
		}
	}

	/// <summary>
	/// Same sequence as the survival handler, but it ends by starting doRunGameOver.
	/// </summary>
	void HandleOnRunGameOver ()
	{
        setTimeNormal();
		if(!IsGameOver) { 
            IsGameOver = true;

            if(OnRequestSnapshot != null)
            {
                OnRequestSnapshot();
            }

            if(OnMissionFailed != null)
            {
                OnMissionFailed();
            }

            if(OnGameEnded != null)
            {
                OnGameEnded();
            }
            
            StartCoroutine(doRunGameOver());
		}
	}
	
	/// <summary>
	/// Unlike checkGameOver, it does not test IsGameOver first and raises no OnRequestSnapshot, so
	/// every call starts another doMissionComplete.
	/// </summary>
	public void forceClear()
	{
		print("forceClear:");
		IsGameOver = true;
		if(OnGameEnded != null)
		{
			OnGameEnded();
		}
		StartCoroutine(doMissionComplete());
	}

	/// <summary>
	/// Runs once for each removed enemy and each destroyed force. The side of f selects the victory
	/// or the defeat checks.
	/// </summary>
	void checkGameOver(OS_LifeMover f)
	{
		// Survival and run modes end only through their own controllers' game-over events.
		if(OS_GameUtil.isSurvival()) { return; }
		if(OS_GameUtil.isRun()) { return; }

		// IsGameOver guards every end path, so only the first qualifying event starts a result
		// coroutine.
		if(!IsGameOver && f.forceSide == OS_LifeMover.FORCE_SIDE.enemy)//mission complete
		{
			if(isVSMode)
			{
				// Victory needs both the editor spawn group to be empty of children and no live
				// enemies, so enemies that have not spawned yet still block it.
				if(isStageCleared())
				{
					IsGameOver = true;

					if(OnRequestSnapshot != null)
					{
						OnRequestSnapshot();
					}
					
					if(OnGameEnded != null)
					{
						OnGameEnded();
					}
					StartCoroutine(doMissionCompleteVSVictory());

				}
			}else{
                
				// This path raises OnRequestSnapshot before IsGameOver is set, unlike the VS
				// branch.
				if(isStageCleared())
				{
	                if(OnRequestSnapshot != null)
	                {
	                    OnRequestSnapshot();
	                }
                    print("enemyRemovedCnt: "+enemyRemovedCnt);
					IsGameOver = true;
					if(OnGameEnded != null)
					{
						OnGameEnded();
					}
				
					StartCoroutine(doMissionComplete());
				}
			} 
		}
		else if(!IsGameOver && f.forceSide == OS_LifeMover.FORCE_SIDE.ally)//mission failed
		{
			if(isVSMode)
			{
				// In VS, defeat needs every ally gone. Losing only the commander instead passes
				// command to another commander.
				if(OS_ForcesController.instance.alliesCount() == 0)
				{

                    IsGameOver = true;
					if(OnGameEnded != null)
					{
						OnGameEnded();
					}

					print("vs defeated");
					StartCoroutine(doMissionFailedVSDefeated());

				}
				//electNewCommand
				if(!forceQuit && f == OS_ForcesController.instance.commander)
				{
					// forceQuit stops elections while the pause-quit handler kills every ally.
					// OnNewCommanderElected can carry null when no candidate is found.
					OS_Commander electedCommander = electSecondaryCommander(f);
					
					if(OnNewCommanderElected != null)
					{
						OnNewCommanderElected(electedCommander);
					}

					
				}
			}else{
				// Outside VS, losing the commander alone fails the mission, even if troops remain.
				if(f == OS_ForcesController.instance.commander)
				{
					IsGameOver = true;
					if(OnGameEnded != null)
					{
						OnGameEnded();
					}
				
					StartCoroutine(doMissionFailed());
				}
			}
		}
	}

	OS_Commander electSecondaryCommander(OS_LifeMover f)
	{
		print("electSecondaryCommander");
		int lv_tmp = 0;
		OS_Commander tmp = null;
		// Picks the highest commander_level among the remaining commanders. It returns null when
		// none has a level above zero.
		foreach(OS_Commander com in alliesContainer.GetComponentsInChildren<OS_Commander>())
		{
			if(com != f)
			{
				// The strict comparison keeps the first commander found when levels tie.
				// GetComponentsInChildren without arguments skips inactive children.
				if(lv_tmp < com.commander_level)
				{
					tmp = com;
					lv_tmp = (int)com.commander_level;
				}
			}
		}
		print("elected:"+tmp);
		return tmp;
	}



	/// <summary>
	/// In VS every ally is killed, which leads to the all-allies-gone defeat. Otherwise only the
	/// commander is killed, which reaches the commander-loss branch once its destruction is
	/// reported.
	/// </summary>
	void HandleOnGamePauseGameQuit ()
	{
		print("HandleOnGamePauseGameQuit");
		forceQuit = true;
		if(isVSMode)
		{
			print("kill vs allie");
			// The loop runs from the end, so it stays valid if forceKill removes entries from
			// Allies.
			for(int i=OS_ForcesController.instance.Allies.Count-1; i>=0; i--)
			{
				OS_ForcesController.instance.Allies[i].forceKill();
			}
		}else{
			OS_ForcesController.instance.commander.forceKill();
		}
	}

	/// <summary>
	/// Result flow for a normal clear. The order is: 1x speed, music fade, a 1 s wait, the panel, a
	/// 0.5 s wait, the score events around the send, destroying the reporter, a 0.5 s wait, showing
	/// the result, then analytics.
	/// </summary>
	IEnumerator doMissionComplete()
	{
		print("doMissionComplete");
		setTimeNormal();


		AudioController.StopMusic(1f);

		yield return new WaitForSeconds(1f);

		print(GameProgressManager.GetInstance().isBoss);


		yield return StartCoroutine( GameUtil.loadUI(this, "Panel mission complete") );

		
		yield return new WaitForSeconds(0.5f);

		if (OnScoreWillSubmit != null)
			OnScoreWillSubmit();

		// Update keeps adding to playTime after game over, so this value includes the waits and
		// the panel load above.
		float _play_time = playTime;

		
		float _extra_finel_score_percent = 0;
		float _extra_final_coin_percent  = 0;
		float _extra_final_exp_percent   = 0;

		// Each skill adds its skillVal to the one total that matches its type, so skills of the
		// same type stack. Example: two extra_coin skills of 10 and 5 give a coin total of 15.
		foreach(var _skill in OS_SkillEffectiveManager.instance.skills)
		{
			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_score)
			{
				_extra_finel_score_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_coin)
			{
				_extra_final_coin_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_exp)
			{
				_extra_final_exp_percent += _skill.skillVal;
			}
		}

		print("_extra_finel_score_percent " + _extra_finel_score_percent);
		print("_extra_final_coin_percent " + _extra_final_coin_percent);
		print("_extra_final_exp_percent " + _extra_final_exp_percent);

		// getClearRank reads playTime at this moment, after the same waits.
		int clearRank = getClearRank();

		bool _is_game_cleared = false;

		// The cleared flag is sent as true only in request commander mode.
		if(requestCommanderSpawned)
		{
			_is_game_cleared = true;
		}

		// Play time is truncated to whole seconds. Area and level ids come from the active level
		// info.
		GameResultInfo result_info = new GameResultInfo(GameProgressManager.GetInstance().GameId, OS_GameAchievementManager.instance.getScore(), OS_GameAchievementManager.instance.getCoin(), OS_GameAchievementManager.instance.getExp(), (int)_play_time, _extra_finel_score_percent,  _extra_final_coin_percent, _extra_final_exp_percent, OS_LevelResourceManager.instance.activeLevelInfo.Area_id, OS_LevelResourceManager.instance.activeLevelInfo.Level_id,clearRank, _is_game_cleared);

 		yield return StartCoroutine( GameResultReporter.getInstance().sendGameResult(result_info) );

		print("destroying GameReulstInfo");
		// The reporter is destroyed after each send, so getInstance is expected to supply a fresh
		// one per result.
		Destroy(GameResultReporter.getInstance().gameObject);

		if (OnScoreDidSubmit != null)
			OnScoreDidSubmit();


		yield return new WaitForSeconds(0.5f);
		// The result display starts without being awaited, so the analytics below are sent at
		// once.
		StartCoroutine( LanteZoManager.instance.showGameResult(result_info) );


		// Example: area "A1" and level "L3" give keys such as "GAME_END:A1:L3:play_time".
		string _event_key = "GAME_END:" + OS_LevelResourceManager.instance.activeLevelInfo.Area_id + ":" + OS_LevelResourceManager.instance.activeLevelInfo.Level_id;
		GameAnalytics.NewDesignEvent(_event_key + ":play_time"   , _play_time);
		GameAnalytics.NewDesignEvent(_event_key + ":coin"        , OS_GameAchievementManager.instance.Coin);
		GameAnalytics.NewDesignEvent(_event_key + ":exp"         , OS_GameAchievementManager.instance.Exp);
		GameAnalytics.NewDesignEvent(_event_key + ":clear_rank"  , clearRank);
		GameAnalytics.NewDesignEvent(_event_key + ":is_game_cleared"  , _is_game_cleared ? 1 : 0);
	}
	
	/// <summary>
	/// Takes the end-of-battle snapshot that getVSClearRank divides by the totals stored in Start.
	/// </summary>
	void updateVSPlayers()
	{
		challenger.unit_remaining = OS_ForcesController.instance.alliesCount();
		challengee.unit_remaining = OS_ForcesController.instance.enemiesCount();
		
		challenger.hp_remaining = OS_ForcesController.instance.getAlliesTotalHP();
		challengee.hp_remaining = OS_ForcesController.instance.getEnemisTotalHP();
	}
	
	int getBattlePointVsResult()
	{
		float baseBattlePoint = 10;

		// The rate is the opponent's starting HP over ours, so fights against stronger teams pay
		// more. Example: 600/400 = 1.5 gives 10 + 10*1.5*0.65 = 19.75, which is truncated to 19.
		// If challenger.hp_total is zero, the float division gives infinity or NaN rather than
		// throwing.
		float battle_point_rate = challengee.hp_total/challenger.hp_total;

		float BattlePoint_rate = 1 * battle_point_rate;
		float BattlePoint_adjusted = baseBattlePoint * BattlePoint_rate;
		float BattlePoint_adjusted_exXP = BattlePoint_adjusted * 0.65f;
		
		return (int)(baseBattlePoint + BattlePoint_adjusted_exXP);
	}
	int getVSClearRank(bool isVictory)
	{
		if(isVictory)
		{
			// Victory rank depends on the share of our own HP left. Above 0.9 gives 3, below 0.15
			// gives 1, and anything else gives 2. Example: 450/500 = 0.9 is not above 0.9, so it
			// gives 2.
			float hp_rate = challenger.hp_remaining/challenger.hp_total;
			print("hp_remaing_rate:"+hp_rate);
			int baseBattlePoint = 0;
			
			if(hp_rate > 0.9)
			{
				baseBattlePoint = 3;
			}else if(hp_rate < 0.15){
				baseBattlePoint = 1;
			}else{
				baseBattlePoint = 2;
			}
			return baseBattlePoint;
		}else{
			// Defeat rank uses the opponent's remaining HP share and returns negative values from
			// -1 to -3. The push message key later flips the sign back to a positive 1 to 3.
			float hp_rate = challengee.hp_remaining/challengee.hp_total;
			print("hp_remaing_rate:"+hp_rate);
			int baseBattlePoint = 0;
			
			if(hp_rate > 0.9)
			{
				baseBattlePoint = -3;
			}else if(hp_rate < 0.15){
				baseBattlePoint = -1;
			}else{
				baseBattlePoint = -2;
			}
			return baseBattlePoint;
		}
	}
	/// <summary>
	/// The base coin is truncated to a whole number before it is scaled.
	/// </summary>
	int getCoinVsResult()
	{
		float baseCoin = (int)GameProgressManager.GetInstance().VSBattleResultCoinBase_Challenger;

		// The bonus scales with the opponent's starting HP relative to ours. Example: base 100
		// with 300/600 = 0.5 gives 100 + 50 = 150.
		float hp_rate = challengee.hp_total/challenger.hp_total;
		float adjusted_rate = 1 * hp_rate;
		
		float adjusted = baseCoin * adjusted_rate;
		print("hp_rate:"+adjusted_rate);
		return (int)(baseCoin + adjusted);
	}
	
	/// <summary>
	/// updateVSPlayers runs before any wait, so the HP used for the rank is the HP at the moment of
	/// victory. Of the three bonus sums, only the coin total goes into the VS result.
	/// </summary>
	IEnumerator doMissionCompleteVSVictory()
	{
		print("doMissionComplete");
		setTimeNormal();
		
		
		AudioController.StopMusic(1f);
		
		updateVSPlayers();
		
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine( GameUtil.loadUI(this, "Panel vs victory") );
        yield return new WaitForSeconds(0.5f);

		if (OnScoreWillSubmit != null)
			OnScoreWillSubmit();

		float _extra_finel_score_percent = 0;
		float _extra_final_coin_percent  = 0;
		float _extra_final_exp_percent   = 0;

		foreach(var _skill in OS_SkillEffectiveManager.instance.skills)
		{
			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_score)
			{
				_extra_finel_score_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_coin)
			{
				_extra_final_coin_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_exp)
			{
				_extra_final_exp_percent += _skill.skillVal;
			}
		}

		print("_extra_finel_score_percent " + _extra_finel_score_percent);
		print("_extra_final_coin_percent " + _extra_final_coin_percent);
		print("_extra_final_exp_percent " + _extra_final_exp_percent);

		bool isVictory = true;
		int clearResult = getVSClearRank(isVictory);
		int coinResult = getCoinVsResult();
		// Both reward formulas divide by challenger.hp_total, which was read in Start.
		int battlePointResult = getBattlePointVsResult();

		// The challengee's coin base is passed along with both player records.
		GameResultInfoVS result_info = new GameResultInfoVS(GameProgressManager.GetInstance().GameId, coinResult, _extra_final_coin_percent, clearResult, battlePointResult, isVictory, challenger, challengee, (int)GameProgressManager.GetInstance().VSBattleResultCoinBase_Challengee);
		yield return StartCoroutine( GameResultReporter.getInstance().sendGameResult(result_info) );
		
		print("destroying GameReulstInfo");
		Destroy(GameResultReporter.getInstance().gameObject);

		if (OnScoreDidSubmit != null)
			OnScoreDidSubmit();
		



		yield return new WaitForSeconds(0.5f);
		StartCoroutine( LanteZoManager.instance.showGameResult(result_info) );


		// The opponent is notified with the rank's sign flipped, the defeated side's suffix from -1 to -3.
		KakaoManager.instance.sendPushMsg(result_info.challengee.uid,
		                                  TextManager.GetText("VS_BATTLE_RESULT_TITLE_DEFEATED"),
		                                  TextManager.GetText("VS_BATTLE_RESULT_BODY_"+(clearResult*-1).ToString("0")).Replace("#CHALLENGER_NAME#", OS_LoginManager.instance.activeSession.name),
		                                  true);
	}

	/// <summary>
	/// Adds the survival kill count to the result. Unlike the mission flow, analytics are sent
	/// before the result display starts.
	/// </summary>
	IEnumerator doSurvivalGameOver()
	{
		print("doSurvivalGameOver");
		setTimeNormal();
		AudioController.StopMusic(1f);

		if (OnMissionFailed != null)
			OnMissionFailed();

		yield return new WaitForSeconds(1f);
		yield return StartCoroutine( GameUtil.loadUI(this, "Panel survival complete") );
		yield return new WaitForSeconds(0.5f);


		if (OnScoreWillSubmit != null)
			OnScoreWillSubmit();
		
		float play_time = playTime;
		float _extra_finel_score_percent = 0;
		float _extra_final_coin_percent  = 0;
		float _extra_final_exp_percent   = 0;

		foreach(var _skill in OS_SkillEffectiveManager.instance.skills)
		{
			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_score)
			{
				_extra_finel_score_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_coin)
			{
				_extra_final_coin_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_exp)
			{
				_extra_final_exp_percent += _skill.skillVal;
			}
		}

		print("_extra_finel_score_percent " + _extra_finel_score_percent);
		print("_extra_final_coin_percent " + _extra_final_coin_percent);
		print("_extra_final_exp_percent " + _extra_final_exp_percent);


		// As in doMissionComplete, cleared is reported only when a helper commander was spawned in
		// this battle.
		bool _is_game_cleared = false;
		if(requestCommanderSpawned)
		{
			_is_game_cleared = true;
		}


		GameResultInfoSurvival result_info = new GameResultInfoSurvival(GameProgressManager.GetInstance().GameId, 
			                                                            OS_GameAchievementManager.instance.getScore(), 
			                                                            OS_GameAchievementManager.instance.getCoin(), 
			                                                            OS_GameAchievementManager.instance.getExp(), 
			                                                            (int)play_time, 
			                                                            _extra_finel_score_percent,  
			                                                            _extra_final_coin_percent, 
			                                                            _extra_final_exp_percent, 
			                                                            (int)OS_SurvivalController.instance.killCnt);

		yield return StartCoroutine( GameResultReporter.getInstance().sendGameResult(result_info) );
		
		print("destroying GameReulstInfo");
		Destroy(GameResultReporter.getInstance().gameObject);

		if (OnScoreDidSubmit != null)
			OnScoreDidSubmit();



		// Wave index and kill count come from the survival controller at the time of sending.
		string _event_key = "GAME_END:SURVIVAL";
		GameAnalytics.NewDesignEvent(_event_key + ":play_time"   , play_time);
		GameAnalytics.NewDesignEvent(_event_key + ":coin"        , OS_GameAchievementManager.instance.Coin);
		GameAnalytics.NewDesignEvent(_event_key + ":exp"         , OS_GameAchievementManager.instance.Exp);
		GameAnalytics.NewDesignEvent(_event_key + ":waves"       , OS_SurvivalController.instance.waveIndex);
		GameAnalytics.NewDesignEvent(_event_key + ":kills"       , (int)OS_SurvivalController.instance.killCnt);

		yield return new WaitForSeconds(0.5f);
		StartCoroutine( LanteZoManager.instance.showGameResult(result_info) );

	}

	/// <summary>
	/// Run results carry kill count and distance from OS_RunController, and always report cleared
	/// as true.
	/// </summary>
	IEnumerator doRunGameOver()
	{
		print("doRunGameOver");
		// Waits one frame before the remaining game-over steps.
		yield return null;
		setTimeNormal();
		AudioController.StopMusic(1f);

		if (OnMissionFailed != null)
			OnMissionFailed();

		yield return new WaitForSeconds(1f);
		yield return StartCoroutine( GameUtil.loadUI(this, "Panel run complete") );
		yield return new WaitForSeconds(0.5f);


		if (OnScoreWillSubmit != null)
			OnScoreWillSubmit();
		
		float _play_time = playTime;
		float _extra_finel_score_percent = 0;
		float _extra_final_coin_percent  = 0;
		float _extra_final_exp_percent   = 0;

		foreach(var _skill in OS_SkillEffectiveManager.instance.skills)
		{
			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_score)
			{
				_extra_finel_score_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_coin)
			{
				_extra_final_coin_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_exp)
			{
				_extra_final_exp_percent += _skill.skillVal;
			}
		}

		print("_extra_finel_score_percent " + _extra_finel_score_percent);
		print("_extra_final_coin_percent " + _extra_final_coin_percent);
		print("_extra_final_exp_percent " + _extra_final_exp_percent);

		int _clear_rank = -1;


		bool _is_game_cleared = true;

		GameResultInfoRun result_info = new GameResultInfoRun(GameProgressManager.GetInstance().GameId, 
			                                                            OS_GameAchievementManager.instance.getScore(), 
			                                                            OS_GameAchievementManager.instance.getCoin(), 
			                                                            OS_GameAchievementManager.instance.getExp(), 
			                                                            (int)_play_time, 
			                                                            _extra_finel_score_percent,  
			                                                            _extra_final_coin_percent, 
			                                                            _extra_final_exp_percent, 
			                                                            (int)OS_RunController.instance.killCnt,
			                                                            OS_RunController.instance.getDistance());

		
		yield return StartCoroutine( GameResultReporter.getInstance().sendGameResult(result_info) );
		
		print("destroying GameReulstInfo");
		Destroy(GameResultReporter.getInstance().gameObject);

		if (OnScoreDidSubmit != null)
			OnScoreDidSubmit();



		string _event_key = "GAME_END:RUN";
		GameAnalytics.NewDesignEvent(_event_key + ":play_time"   , _play_time);
		GameAnalytics.NewDesignEvent(_event_key + ":coin"        , OS_GameAchievementManager.instance.Coin);
		GameAnalytics.NewDesignEvent(_event_key + ":exp"         , OS_GameAchievementManager.instance.Exp);
		GameAnalytics.NewDesignEvent(_event_key + ":waves"  	 , OS_RunController.instance.waveIndex);
		GameAnalytics.NewDesignEvent(_event_key + ":kills"       , (int)OS_RunController.instance.killCnt);
		// getDistance is called again here, so analytics see the distance at this moment, not the
		// value sent above.
		GameAnalytics.NewDesignEvent(_event_key + ":distance"    , OS_RunController.instance.getDistance());


		yield return new WaitForSeconds(0.5f);
		StartCoroutine( LanteZoManager.instance.showGameResult(result_info) );

	}

	/// <summary>
	/// A failed mission sends clear rank -1 and cleared false, with the same score, coin and exp
	/// totals as a clear.
	/// </summary>
	IEnumerator doMissionFailed()
	{
		print("doMissionFailed");
		setTimeNormal();

		AudioController.StopMusic(1f);

		if (OnMissionFailed != null)
			OnMissionFailed();

		yield return new WaitForSeconds(1f);


		yield return StartCoroutine( GameUtil.loadUI(this, "Panel mission failed") );


		yield return new WaitForSeconds(0.5f);

		if (OnScoreWillSubmit != null)
			OnScoreWillSubmit();

		float _play_time = playTime;

		float _extra_finel_score_percent = 0;
		float _extra_final_coin_percent  = 0;
		float _extra_final_exp_percent   = 0;

		foreach(var _skill in OS_SkillEffectiveManager.instance.skills)
		{
			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_score)
			{
				_extra_finel_score_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_coin)
			{
				_extra_final_coin_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_exp)
			{
				_extra_final_exp_percent += _skill.skillVal;
			}
		}

		Debug.Log("_extra_finel_score_percent " + _extra_finel_score_percent);
		Debug.Log("_extra_final_coin_percent " + _extra_final_coin_percent);
		Debug.Log("_extra_final_exp_percent " + _extra_final_exp_percent);
		

		int clearRank = -1;

		// Apart from the rank and cleared arguments, this mirrors the result built in
		// doMissionComplete.
		GameResultInfo result_info = new GameResultInfo(
			GameProgressManager.GetInstance().GameId, OS_GameAchievementManager.instance.getScore(), OS_GameAchievementManager.instance.getCoin(), OS_GameAchievementManager.instance.getExp(), (int)_play_time, _extra_finel_score_percent,  _extra_final_coin_percent, _extra_final_exp_percent, OS_LevelResourceManager.instance.activeLevelInfo.Area_id, OS_LevelResourceManager.instance.activeLevelInfo.Level_id, clearRank, false);

		yield return StartCoroutine( GameResultReporter.getInstance().sendGameResult(result_info) );
		
		Destroy(GameResultReporter.getInstance().gameObject);

		if (OnScoreDidSubmit != null)
			OnScoreDidSubmit();

		
		yield return new WaitForSeconds(0.5f);
		StartCoroutine( LanteZoManager.instance.showGameResult(result_info) );

	}

	/// <summary>
	/// Sends zero coin, bonus and battle points for a VS loss. Only the negative rank from
	/// getVSClearRank reflects the result.
	/// </summary>
	IEnumerator doMissionFailedVSDefeated()
	{
		print("doMissionFailed");
		setTimeNormal();
		
		
		AudioController.StopMusic(1f);
		
		// The snapshot is taken before the waits, when the last ally has just fallen.
		updateVSPlayers();

		if (OnMissionFailed != null)
			OnMissionFailed();
		
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine( GameUtil.loadUI(this, "Panel vs defeated") );
        yield return new WaitForSeconds(0.5f);

		if (OnScoreWillSubmit != null)
			OnScoreWillSubmit();

		float _extra_finel_score_percent = 0;
		float _extra_final_coin_percent  = 0;
		float _extra_final_exp_percent   = 0;

		foreach(var _skill in OS_SkillEffectiveManager.instance.skills)
		{
			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_score)
			{
				_extra_finel_score_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_coin)
			{
				_extra_final_coin_percent += _skill.skillVal;
			}

			if(_skill.specialSkill == OS_CommanderDB.SPECIAL_SKILL.extra_exp)
			{
				_extra_final_exp_percent += _skill.skillVal;
			}
		}

		print("_extra_finel_score_percent " + _extra_finel_score_percent);
		print("_extra_final_coin_percent " + _extra_final_coin_percent);
		print("_extra_final_exp_percent " + _extra_final_exp_percent);


		bool isVictory = false;
		int clearResult = getVSClearRank(isVictory);
		int coinResult = 0;
		int battlePointResult = 0;
		
		GameResultInfoVS result_info = new GameResultInfoVS(GameProgressManager.GetInstance().GameId, 0, 0, clearResult, 0, isVictory, challenger, challengee, (int)GameProgressManager.GetInstance().VSBattleResultCoinBase_Challengee);
		yield return StartCoroutine( GameResultReporter.getInstance().sendGameResult(result_info) );
		
		print("destroying GameReulstInfo");
		Destroy(GameResultReporter.getInstance().gameObject);

		if (OnScoreDidSubmit != null)
			OnScoreDidSubmit();

		yield return new WaitForSeconds(0.5f);
		StartCoroutine( LanteZoManager.instance.showGameResult(result_info) );

		// The opponent receives the win title. Negating the rank turns -3 to -1 into body suffixes
		// 3 to 1, so an opponent left with more than 90% HP gets "VS_BATTLE_RESULT_BODY_3".
		KakaoManager.instance.sendPushMsg(result_info.challengee.uid,
		                                  TextManager.GetText("VS_BATTLE_RESULT_TITLE_WIN"),
		                                  TextManager.GetText("VS_BATTLE_RESULT_BODY_"+(clearResult*-1).ToString("0")).Replace("#CHALLENGER_NAME#", OS_LoginManager.instance.activeSession.name),
		                                  true);
	}

	/// <summary>
	/// Rates a normal clear from 0 to 3, using missed enemies plus playTime against the level's
	/// estimated time.
	/// </summary>
	int getClearRank()
	{
		int baseStar = 0;

		
		int totalEnimies = (int)OS_Level.instance.info_enemy_count;
		print("TotalEnemiesCountInLevel:"+ (totalEnimies));

		print("RoundKillCount:"+ OS_GameAchievementManager.instance.RoundKillCount);

		// allowedMissCount must hold at least three ascending thresholds. The first bound met
		// gives 3, 2 or 1 miss stars.
		if(getMissedEnemyCnt() <= OS_Level.instance.allowedMissCount[0])
		{
			baseStar += 3;
		}else if(getMissedEnemyCnt() <= OS_Level.instance.allowedMissCount[1])
		{
			baseStar += 2;
		}else if(getMissedEnemyCnt()	<= OS_Level.instance.allowedMissCount[2]){
			baseStar += 1;
		}else{
			baseStar += 0;
		}

		print("clearScore1:"+ baseStar);

		print("playTime:"+ playTime);
		print("OS_Level.instance.estimatedPlaytime:"+ OS_Level.instance.estimatedPlaytime);
		float estimatedPlaytime = OS_Level.instance.estimatedPlaytime;
		// Time stars: under the estimate gives 3, under 1.1x gives 2, under 1.3x gives 1. Example:
		// with an estimate of 100s, a 105s clear adds 2.
		if(playTime < estimatedPlaytime){
			baseStar +=3;
		}else if(playTime < estimatedPlaytime*1.1){
			baseStar +=2;
		}else if(playTime < estimatedPlaytime*1.3){
			baseStar +=1;
		}else{
			// This assignment resets the score to zero, so a slow clear also loses any stars
			// earned from misses.
			baseStar = 0;
		}

		print("clearScore2:"+ baseStar);


		// The combined 0 to 6 points map to a rank: 6 gives 3, 4 to 5 give 2, 2 to 3 give 1, and
		// below 2 gives 0.
		if(baseStar >= 6)
			return 3;
		
		if(baseStar >= 4)
			return 2;
		
		if(baseStar >= 2)
			return 1;

		return 0;
	}

	/// <summary>
	/// enemySpwanGroup comes from Start. A call before that would find it unassigned.
	/// </summary>
	public bool isStageCleared()
	{
		return enemySpwanGroup.transform.childCount == 0 && OS_ForcesController.instance.enemiesCount() == 0;
	}

	/// <summary>
	/// Holds the commander most recently reported by OS_Commander.OnCommanderCreated, so each later
	/// creation replaces it.
	/// </summary>
	public OS_Commander commander
	{
		get;
		set;
	}
	
	void onCommandCreated (OS_Commander new_commander)
	{
		commander = new_commander;
	}

	/// <summary>
	/// Only arcade-mode commanders move, and the step depends on Time.deltaTime, so it changes with
	/// frame rate and time scale.
	/// </summary>
	public void onTouchPos(Vector3 pos)
	{
		if(commander != null && commander.control_mode == OS_Commander.CONTROL_MODE.player_arcade)
		{
			// The lerp target is swapped, so t near 0 keeps the commander close to the touch point
			// rather than its own position.
			commander.transform.position = Vector3.Lerp( pos, commander.transform.position, Time.deltaTime * 2);
		}
	}

	/// <summary>
	/// Allies are parented and placed only while OS_ForcesController has a commander. Without one
	/// they stay where they spawned.
	/// </summary>
	void onAlleyCreated (GameObject newAllies)
	{
		if(OS_ForcesController.instance.commander != null)
		{
			newAllies.transform.parent = alliesContainer;
			
			if(OS_GameUtil.isRun())
			{
				// In run mode, allies appear near the commander's x at the camera's bottom edge.
				float _x = commander.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f);
				float _y = OS_GameCameraController.instance.bLeft.y;
				newAllies.transform.position = new Vector3(_x, _y, 0);
			}else{
				// Outside run mode, only units flagged spawndFromBehindCommander are moved to the
				// waypoint's allied spawn point near the commander.
				if(newAllies.GetComponent<OS_Follower>().spawndFromBehindCommander)
				{
					newAllies.transform.position = OS_Level.instance.aiCommanderWayPoint.getAlliedSpawnLocation(OS_ForcesController.instance.commander.transform.position);
				}
				
			}
		}

		OS_LifeMover c = newAllies.GetComponent<OS_LifeMover>();

		// Extra units announce their arrival, with #UNIT_TYPE# replaced by the unit's display
		// name.
		if(c != null && c.extraUnit == true)
		{
			hudText.Add (TextManager.GetText("INFO_UNIT_RELEASED").Replace("#UNIT_TYPE#", OS_UnitAbilityManager.instance.getUnit( c.unitType.ToString() ).UnitName), hudTextColor, 1f);
		}
	}

	void HandleOnVsUnitCreated (GameObject newUnit)
	{

	}

	/// <summary>
	/// Every enemy is parented regardless of mode.
	/// </summary>
	void onEnemyCreated (GameObject newEnemies)
	{
		newEnemies.transform.parent = enemyContainer;
	}
	
	
	public void onEnemyHit(OS_LifeMover m)
	{
		battleActiveTimer = 5f;
	}

	
	/// <summary>
	/// Spawns the primary commander at the player spawn point with exp and level from player data,
	/// sets its DB row, and returns nothing.
	/// </summary>
	void createCommander()
	{
		string inventory_id = OS_PlayerData.instance.primaryCommanderInventoryId;
		OS_DB_Commander commanterDb = OS_CommanderDB.instance.getDB(inventory_id);
		int special_level = (int)OS_PlayerData.instance.getCommander(inventory_id).SpecialLevelEffective;
		print(string.Format("createCommander:{0}/{1}/{2}", commanterDb.prefab_path, special_level, inventory_id) );
		
		OS_Commander comComponent = ((Instantiate(Resources.Load( commanterDb.prefab_path.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty) ) as GameObject, OS_SpawnLocations.instance.commanderSpawnLocation.position, OS_SpawnLocations.instance.commanderSpawnLocation.rotation))as GameObject).GetComponent<OS_Commander>();
		comComponent.exp = OS_PlayerData.instance.getCommander(inventory_id).exp;
		comComponent.special_level = special_level;
		comComponent.overallLevel = special_level;
		comComponent.db = commanterDb;
	}

	//levelup manager
	public void onCommanderLevelUp(OS_Commander commander)
	{
		print("level up ->"+commander.commander_id + " /" + commander.commander_level);
		
		OS_UI_LevelUp lvUp = OS_PrefabManager.instance.genPrefab("panel_commander_level_up", Vector3.zero).GetComponent<OS_UI_LevelUp>();
		lvUp.lblLevel.text = commander.commander_level.ToString();
	}

	/// <summary>
	/// Each level-up creates a new player panel at the origin showing the new level and the
	/// player's name.
	/// </summary>
	public void onPlayerLevelUp(OS_Player player)
	{
		print("level up ->"+player.level);
		
		
		OS_UI_PlayerLevelUp lvUp = OS_PrefabManager.instance.genPrefab("panel_player_level_up", Vector3.zero).GetComponent<OS_UI_PlayerLevelUp>();
		lvUp.lblLevel.text = player.level.ToString();
		lvUp.lblPlayerName.text = OS_PlayerData.instance.playerLevel.playerName;
		
		print("levelup:"+lvUp);
	}

	public void onClickGamePauseMenu()
	{
		StartCoroutine(coGamePauseMenu());
		
	}
	
	/// <summary>
	/// Coroutines that yield null keep running at timeScale 0. show() can only finish while paused
	/// if it waits in a way that ignores time scale.
	/// </summary>
	IEnumerator coGamePauseMenu()
	{
		UIMCSMessageBox gameResultBox = ((Instantiate( Resources.Load( "UI/panel game pause" ) )as GameObject).GetComponent<UIMCSMessageBox>());
		gameResultBox.gameObject.SetActive(true);
		
		// The previous scale is saved so a 1.5x or 2x choice survives the pause. Setting it to 0
		// freezes WaitForSeconds timers and scaled-time logic until the box closes.
		float originalTimeScale = Time.timeScale;
		Time.timeScale = 0;

		yield return StartCoroutine(gameResultBox.show());
		
		// The scale is restored before the box closes. If the game ended meanwhile, this may undo
		// the 1x set by the result flow.
		Time.timeScale = originalTimeScale;
		
		gameResultBox.close();
		
	}

	public void OnClickTimeMod()
	{
		AudioController.Play("sfx_dialog_close_select");
		// Each press cycles 1x, then 1.5x, then 2x, then back to 1x.
		if(timeMod == TIME_MOD.speed_1x)
		{
			setTimeNormalHalf();
		}else if(timeMod == TIME_MOD.speed_1_5x)
		{
			setTimeNormalDouble();
		}else if(timeMod == TIME_MOD.speed_2x)
		{
			setTimeNormal();
		}
	}

	/// <summary>
	/// Every result coroutine calls this, so results always run at 1x. It raises OnTimeModUpdated
	/// even when the speed was already 1x.
	/// </summary>
	void setTimeNormal()
	{
		timeMod = TIME_MOD.speed_1x;
		Time.timeScale = 1;

		if(OnTimeModUpdated != null)
		{
			OnTimeModUpdated(timeMod);
		}
	}
	/// <summary>
	/// Sets 1.5x. OnClickTimeMod calls it after 1x.
	/// </summary>
	void setTimeNormalHalf()
	{
		timeMod = TIME_MOD.speed_1_5x;
		Time.timeScale = 1.5f;
		
		if(OnTimeModUpdated != null)
		{
			OnTimeModUpdated(timeMod);
		}
	}
	/// <summary>
	/// Sets 2x. OnClickTimeMod calls it after 1.5x.
	/// </summary>
	void setTimeNormalDouble()
	{
		timeMod = TIME_MOD.speed_2x;
		Time.timeScale = 2f;
		
		if(OnTimeModUpdated != null)
		{
			OnTimeModUpdated(timeMod);
		}
	}
}
