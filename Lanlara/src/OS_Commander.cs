using UnityEngine;

/// <summary>
/// A commander in battle: a follower whose life, cp, unit count and weapons come from its
/// OS_DB_Commander row at its level (from exp) and special level. The player's commander
/// (playerControlled) is announced by OnCommanderCreated, walks to the player's orders, charges cp
/// over time, pays cp for each unit spawned and gains exp from kills.
/// </summary>
public class OS_Commander : OS_Follower {

    public enum CONTROL_MODE { player, player_arcade, player_realistic, ai_leader, ai_team_member }

    public static event System.Action<OS_Commander> OnCommanderCreated;
    public static event System.Action<OS_Commander> OnCommanderLevelUp;

    public CONTROL_MODE control_mode;
    public OS_FSM_Commander fsm;

    /// <summary>
    /// Set by the game controller right after the commander is instantiated, before its Start.
    /// </summary>
    [HideInInspector] public OS_DB_Commander db;
    [HideInInspector] public float exp;
    [HideInInspector] public int special_level;
    [HideInInspector] public bool playerControlled;

    public int commander_level;
    public float start_exp;
    public float next_exp;

    public float cp;
    public float cpMax;
    private float cpChargeSpeed;
    public float unitCountMax;

    public string commander_id {
        get { return db.commander_id; }
    }

    public override void Awake() {
        base.Awake();
        if (fsm == null) {
            fsm = GetComponent<OS_FSM_Commander>();
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        OS_GameController.OnControlTargetPositionUpdated += onControlTargetPositionUpdated;
        OS_SpawnManager.OnAlleyCreated += onAlleyCreated;
        OS_GameAchievementManager.OnExpAquired += onExpAquired;
    }

    protected override void OnDisable() {
        base.OnDisable();
        OS_GameController.OnControlTargetPositionUpdated -= onControlTargetPositionUpdated;
        OS_SpawnManager.OnAlleyCreated -= onAlleyCreated;
        OS_GameAchievementManager.OnExpAquired -= onExpAquired;
    }

    protected override void Start() {
        base.Start();
        // Joins its side's container, where the opponents' state machines look for targets.
        transform.parent = forceSide == FORCE_SIDE.ally ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer;
        // Starts with the level's initial cp; OS_Follower.Start has already filled life.
        cp = db.initial_cps[commander_level - 1];
        // Stays where it was placed until the first order.
        TargetPosition = transform.position;
        // Only the player's own commander is announced, so helpers and the VS opponent do not
        // take over the forces controller, the camera or the HUD.
        if (playerControlled && OnCommanderCreated != null) {
            OnCommanderCreated(this);
        }
    }

    /// <summary>
    /// Replaces the unit ability table: level tables are indexed by commander level - 1, the
    /// attack power, defense and fire speed levels by special level.
    /// </summary>
    public override void setupAbility() {
        unitLevel.aAttackPowerLevel = db.attakPower_level_val[special_level];
        unitLevel.aDeffenseLevel = db.defensePower_level_val[special_level];
        unitLevel.aFireSpeedLevel = db.firespeed_level_val[special_level];
        chooseBullet();

        unitCountMax = db.unitCount_val[special_level];
        steeringInfo.max_speed = db.speed_max;
        steeringInfo.maxSteeringForce = db.steering_max;
        sightDistance = db.sightDistance;

        OS_UA_UnitAbilityUpgradeRate fireSpeed = db.abilityUpgrade[unitLevel.aFireSpeedLevel];
        int weapon_count = weapons.Length;
        for (int i = 0; i < weapon_count; i++) {
            weapons[i].fireRange = db.attackRange;
            weapons[i].interval_max = fireSpeed.attackInverval;
            weapons[i].intervalRandom = fireSpeed.attackIntervalRandom;
            weapons[i].delay = (weapons[0].interval_max / weapon_count * i);
        }
        setupLevel();
    }

    /// <summary>
    /// Level-dependent values; current life and cp are kept, only their maxima move.
    /// </summary>
    private void setupLevel() {
        commander_level = OS_CommanderDB.instance.getCommanderLevel(db.commander_id, exp);
        maxLife = db.life_maxs[commander_level - 1];
        cpMax = db.cp_maxs[commander_level - 1];
        cpChargeSpeed = db.cp_charge_speeds[commander_level - 1];
        start_exp = db.exps[commander_level - 1];
        if (!isFullLevelUp()) {
            next_exp = db.exps[commander_level];
        }
    }

    public bool isFullLevelUp() {
        return commander_level >= db.exps.Length;
    }

    protected override void Update() {
        base.Update();
        // cp charges by cp_charge_speed per second up to cpMax.
        if (hasLife() && cp < cpMax) {
            cp = Mathf.Min(cp + cpChargeSpeed * Time.deltaTime, cpMax);
        }
    }

    /// <summary>
    /// A commander that cannot fire while moving stands still while it fires, as units do.
    /// </summary>
    public override void doDrive() {
        StandStill = false;
        if (updateFire()) {
            base.doDrive();
        } else if (weapon.canFire && !canFireWhileMoving) {
            StandStill = true;
        } else if (fsm.state == OS_FSM_Commander.STATE.collecting_pickups) {
            // The state machine has set TargetPosition to the pickup.
            base.doDrive();
        } else if (control_mode == CONTROL_MODE.ai_team_member && leader != null) {
            steering += followLeader();
        } else if (control_mode == CONTROL_MODE.ai_leader && waypoint != null) {
            steering += followWaypoint();
        } else if (control_mode != CONTROL_MODE.player_arcade) {
            // player and player_realistic walk to the ordered TargetPosition; player_arcade is
            // placed by the game controller at the touch point.
            base.doDrive();
        }
    }

    /// <summary>
    /// Fires at the FSM's target, facing it, while it is in weapon range and at a reachable height. Returns
    /// true when the FSM is hunting a target out of range: the commander then walks to it.
    /// </summary>
    private bool updateFire() {
        Transform target = fsm.HuntingTarget;
        OS_LifeMover targetLifeMover = fsm.huntingTargetLifeMover;
        bool reachable = targetLifeMover == null
            || targetLifeMover.height_level == HEIGHT_LEVEL.ground
            || canAttackAir;
        if (target == null || !reachable) {
            seizeFire();
            return false;
        }
        if ((transform.position - target.position).sqrMagnitude < weapon.fireRange * weapon.fireRange) {
            // Turns to the target, so that the weapons fire at it.
            transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(target.position.y - transform.position.y, target.position.x - transform.position.x) * Mathf.Rad2Deg);
            Fire();
            return false;
        }
        seizeFire();
        if (fsm.state == OS_FSM_Commander.STATE.hunting) {
            TargetPosition = target.position;
            return true;
        }
        return false;
    }

    public override void updateMove() {
        if (playerControlled && isPlayerControl()
            && OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick
            && OSJoystickManager.instance.isRunning) {
            updateJoystickMove();
        } else {
            base.updateMove();
        }
    }

    private bool isPlayerControl() {
        return control_mode == CONTROL_MODE.player || control_mode == CONTROL_MODE.player_realistic;
    }

    void onControlTargetPositionUpdated(Vector3 pos) {
        if (playerControlled && isPlayerControl()) {
            TargetPosition = pos;
        }
    }

    /// <summary>
    /// The player's commander pays the unit's cp price for every spawned unit that consumes cp.
    /// </summary>
    void onAlleyCreated(GameObject go) {
        if (!playerControlled) return;
        OS_Follower follower = go.GetComponent<OS_Follower>();
        if (follower != null && follower.consumingCP) {
            cp = Mathf.Max(0f, cp - OS_UnitAbilityManager.instance.getUnit(follower.unitType.ToString()).cpPrice);
        }
    }

    /// <summary>
    /// Kill exp goes to the player's commander; crossing next_exp recomputes the level (several
    /// levels at once if the gain is large) and raises OnCommanderLevelUp once.
    /// </summary>
    void onExpAquired(float exp_delta) {
        if (!playerControlled || !hasLife()) return;
        exp += exp_delta;
        if (!isFullLevelUp() && exp >= next_exp) {
            setupLevel();
            if (OnCommanderLevelUp != null) {
                OnCommanderLevelUp(this);
            }
        }
    }

    public float lifeInPercent() {
        return life / maxLife;
    }

    public float cpInPercent() {
        return cp / cpMax;
    }

    public void chargeFullLife() {
        life = maxLife;
    }

    public void chargeFullCP() {
        cp = cpMax;
    }

    public void fullGauge() {
        chargeFullLife();
        chargeFullCP();
    }

    /// <summary>
    /// A commander is not counted in the unit roster (OS_Follower.Start counts units only), so its
    /// death takes nothing off the roster.
    /// </summary>
    public override void postKill() {
    }
}
