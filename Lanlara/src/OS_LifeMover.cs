/*
 * Runs a combat unit's life cycle. Start resets colours, health, side and weapons, then registers
 * the unit with the forces controller. Trigger hits and splash calls turn bullets into damage
 * through the damage manager, add the shooter's damage as threat in the aggro list, and then
 * checkKill decides on death. Damage briefly tints every sprite with hitColor, and LateUpdate
 * restores the saved colours once the timer runs out. Kill is a coroutine that marks the unit
 * dead, halts it, plays its death effects and hands the object back to the pool.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DorroRix;

/**
 * 
 * @brief Alley , Enemy unit base class .
 * 
 */
public class OS_LifeMover : OS_Mover , ILife {
	//	/* Type of how long the unit life is . */
	public enum LIFE_TYPE{
		/* Health type , when the life reduce to 0 then unit dead . */
		health,
		/* LifeTime type , the unit lifetime will ended when lifeTime reaches 0 . */
		lifeTime
	};
	/// <summary>
	/// Lifetime units lose life at one point per second in Update, and Start makes them immune, so
	/// bullets cannot shorten them.
	/// </summary>
	public LIFE_TYPE lifeType;
	
	/* Determine the life of this unit . */
	public float lifeTimeMax;
	/// <summary>
	/// While set, mod_damageMultiplier is 0 and the previous multiplier waits in
	/// old_mod_damageMultiplier.
	/// </summary>
	protected bool immune;
	
	//	/* Unit force type , regular or special skill . */
	public enum FORCE_TYPE{
		unit,
		skill
	};
	public FORCE_TYPE forceType;
	
	/* Determine if the enemy unit should be destroyed when out of camera. */
	public bool disableRepositionOutofCamera = false;
	
	public enum DAMAGABLE_TYPE{
		ground_bionic,
		ground_mechanic,
		air_bionic,
		air_mechanic
	};
	public DAMAGABLE_TYPE damagable_type;
	
	
	/// <summary>
	/// Threat per attacker, filled by updateAggros with the damage each shooter dealt.
	/// </summary>
	public OS_AggroList aggros;
	public bool debugDisplayAggro = false;
	public enum UNIT_SIZE{
		small,
		medium,
		big
	};
	public UNIT_SIZE unit_size;

	
	/**  @brief Spawn Pattern can spawn the alley from behind the commander or just let units laozy moving forward,
	  *  use this bool to disable spawning behind commander feature on team b units , cause Team b different attack type .
	*/
	public bool spawndFromBehindCommander = true;
	/* @brief If this flag disabled then won't consume alley's cp when fires. */
	public bool consumingCP = true;
	public bool canAttackAir = false;	//if true can shoot at both ground and air enemy.
	public enum HEIGHT_LEVEL{
		ground,
		air
	};
	public HEIGHT_LEVEL height_level;
	public bool vs_unit = false;
	public string[] rankIcons;
	public enum UNIT_TYPE{
		marine,					/* Alley */
		bulldog,				/* Alley */
		mistral,				/* Alley */
		sniper,					/* Alley */
		motar,					/* Alley */
		minigun,				/* Alley */
		medic,					/* Alley */
		raven,					/* Alley */
		paladin,				/* Alley */
		cobra,					/* Alley */
		allies_turret_01,	
		allies_turret_02,	
		allies_turret_03,	
		allies_skill_bomber_c1,
		allies_dog,
		allies_skill_nuclear_bomber,
		allies_power_turret_01_c1,
		allies_power_turret_01_c2,
		allies_power_turret_01_c3,
		allies_mg_turret_02_c1,
		allies_mg_turret_02_c2,
		allies_mg_turret_02_c3,
		allies_power_turret_02_c1,
		allies_power_turret_02_c2,
		allies_power_turret_02_c3,
		allies_mg_turret_03_c1,
		allies_mg_turret_03_c2,
		allies_mg_turret_03_c3,
		allies_power_turret_03_c1,
		allies_power_turret_03_c2,
		allies_power_turret_03_c3,
		allies_skill_bomber_c2,
		allies_skill_bomber_c3,
		allies_skill_bomber_support_c1,
		allies_skill_bomber_support_c2,
		allies_skill_bomber_support_c3,
		allies_robodog,
		allies_robodog_02,
		allies_dog_02,
		allies_dog_03,
		allies_robodog_03,
	};
	public UNIT_TYPE unitType;
	public enum ENEMY_UNIT_TYPE{
		enemy_air_stealth,
		enemy_minigun,
		enemy_small_tank,
		enemy_cobra,
		enemy_marine,
		enemy_sniper,
		enemy_dragon,
		enemy_shark,
		enemy_punisher,
		enemy_hawk,
		enemy_grenadier,
		enemy_medic,
		enemy_scorpion,
		enemy_queen,
		enemy_boss_01_01,
		enemy_boss_01_02,
		enemy_boss_01_03,
		enemy_boss_01_04,
		enemy_boss_01_05,
		enemy_boss_01_06,
		enemy_boss_01_07,
		enemy_boss_01_08,
		enemy_boss_01_09,
		enemy_boss_01_10,
		enemy_boss_01_11,
		enemy_boss_01_12,
		enemy_rat,
		enemy_frankenstein,
		enemy_bruto,
	};
	public ENEMY_UNIT_TYPE enemyUnitType;
	
	public OS_UnitLevel unitLevel;
	/// <summary>
	/// Index into rankIcons when the HP bar is built, so it must stay within that array's bounds.
	/// </summary>
	public int overallLevel = 0;
	public float maxLife;
	
	/// <summary>
	/// Set only inside Kill; checkKill tests it, so a dying unit cannot start a second Kill.
	/// </summary>
	private bool isDead; 
	
	public enum FORCE_SIDE{
		ally,
		enemy
	}
	public FORCE_SIDE forceSide;
	
	/* Unit life. */
	public float life;
	public bool canTakePickups;
	public List<SpriteRenderer> spriteRenderes;	
	
	private Transform bulletsContainer;
	public OS_Weapon[] weapons;
	protected OS_Weapon weapon;
	protected int weaponIndex = 0;
	public bool canFireWhileMoving = false;
		
	public string sfx_dead;
	public string sfx_hit;
	public string sfx_unitSoundLP;
	private bool hasLoopSound;
	private bool startedOnce = false;
	/// <summary>
	/// Seconds left on the hit tint; LateUpdate counts it down and restores the colours when it
	/// reaches zero.
	/// </summary>
	private float hitElapsedTimer = 0f;
	private bool hasMechaExplosionEffect;
	private bool hasHitSound;
	public string fx_Kill_Effect;
	//added for request helper unit effect when killed.
	public bool shakeCameraWhenKilled;
	public string fx_heal;
	public string fx_mecha_explosion;
	public bool showHPBar = false;
	/// <summary>
	/// Filled once in Start, one entry per entry of spriteRenderes in the same order, which
	/// restoreSpriteColor depends on.
	/// </summary>
	public Color[] originalColor;
	public Color hitColor;
	public float mod_damageMultiplier = 1f;
	/// <summary>
	/// Holds the multiplier that was in use before immunity was switched on, so switching it off
	/// can restore it.
	/// </summary>
	private float old_mod_damageMultiplier = 1f;
	public bool extraUnit;
	
	
	//============================================================	
	protected virtual void Start(){                     
		base.Start();
		// Immunity zeroes the damage multiplier, so only the countdown in Update can end a
		// lifetime unit.
		if(lifeType == LIFE_TYPE.lifeTime){
			setImmune(true);
		}
		
		// The flag keeps repeated Start calls from adding renderers twice and from saving an
		// already tinted colour as the original.
		if(!startedOnce){
			if(spriteRenderes.Count == 0){
				//don't use shadows list 
				foreach(SpriteRenderer spriteRenderer in transform.GetComponentsInChildren<SpriteRenderer>()){
					// Renderers whose object is named "shadow" are left out, so hit tints and
					// colour restores never touch them.
					if(!spriteRenderer.gameObject.name.Equals("shadow")){
						spriteRenderes.Add(spriteRenderer);	
					}
				}
			}
			
			originalColor = new Color[spriteRenderes.Count];
			int i = 0;
			foreach(var spriteRenderer in spriteRenderes){
				originalColor[i] = spriteRenderer.color;
				i++;
			}	
			// Caching whether these names are non-empty lets later code skip string comparisons on
			// each hit or frame.
			hasMechaExplosionEffect = !fx_mecha_explosion.Equals(string.Empty);
			hasLoopSound = !sfx_unitSoundLP.Equals(string.Empty);
			hasHitSound = !sfx_hit.Equals(string.Empty);
			startedOnce = true;
		}
		
		// The collider is turned back on here because Kill can disable it before the object goes
		// back to the pool.
		GetComponent<Collider2D>().enabled = true;
		seizeFire();	
		restoreSpriteColor();		
		getAlive();					
		setupSide();

		// Registration comes after health and side are reset, so the controller sees a live unit
		// on its correct side.
		OS_ForcesController.instance.onForceCreated(this);
		if(forceSide == FORCE_SIDE.enemy){
			OS_EffectManager.instance.genFx("fx_exclamation_bubble", transform.position).GetComponent<OS_BubbleObject>().host = transform;
		}
		
		//===hp bar
		
		if(showHPBar){
			GameObject obj = OS_PrefabManager.instance.genPrefab("hp_bar", Vector3.zero);
			OS_GUI_HPBar hp_bar = obj.GetComponent<OS_GUI_HPBar>();
			hp_bar.host = this;
			hp_bar.setScale(unit_size);
			// Needs overallLevel to be a valid index into rankIcons.
			hp_bar.setRank(rankIcons[overallLevel]);
			
			// In VS mode only the two commander leaders show a profile, the first player's own or
			// the other team's; every other unit hides it.
			if(OS_GameController.instance.isVSMode){
				if(gameObject == OS_GameController.instance.commander_leader_1p){
					hp_bar.setProfile(OS_Player.instance.uid, OS_Player.instance.name, OS_Player.instance.profile_url);		
				}
				else if(gameObject == OS_GameController.instance.commander_leader_2p){
					hp_bar.setProfile(OS_TeamManager.instance.other.uid, OS_TeamManager.instance.other.name, OS_TeamManager.instance.other.profile_url);		
				}
				else{
					hp_bar.disableProfile();
				}
			}
			else{
				// The request commander shows the helper's profile only when the helper's uid is
				// present in the friends dictionary; otherwise the bar is neither given a profile
				// nor told to hide it.
				if(OS_GameController.instance.request_commander == this){
					if(!string.IsNullOrEmpty(OS_RequestCommander.instance.helperUser.uid)){
						if(BRANELORFacebookManager.instance.app_friends_users != null && BRANELORFacebookManager.instance.app_friends_users.ContainsKey(OS_RequestCommander.instance.helperUser.uid)){
							BRANELORSocialUser user = BRANELORFacebookManager.instance.app_friends_users[OS_RequestCommander.instance.helperUser.uid];
							if(user != null){
								hp_bar.setProfile(user.id, user.name, user.profile_url);
							}
						}
					}
				}
				else{
					hp_bar.disableProfile();
				}
			}
		}
		
		// Needs at least one OS_Weapon among the children, or reading index 0 fails.
		weapons = GetComponentsInChildren<OS_Weapon>();
		weapon = weapons[0];
		weaponIndex = 0;
	}
	
	/// <summary>
	/// Acts only when the state actually changes, so calling it twice with true cannot overwrite
	/// the saved multiplier with 0.
	/// </summary>
	protected void setImmune(bool on){
		if(!immune && on){
			immune = true;
			old_mod_damageMultiplier = mod_damageMultiplier;
			mod_damageMultiplier = 0;
		}
		else if(immune && !on){
			immune = false;
			mod_damageMultiplier = old_mod_damageMultiplier;
		}
	}
	
	protected void setupLifeType(){
		if(lifeType == LIFE_TYPE.lifeTime){
			life = lifeTimeMax;
		}
	}
	
	/// <summary>
	/// Moves the active weapon forward in a cycle; with 3 weapons and index 2 it becomes 3 and
	/// picks weapons[0].
	/// </summary>
	protected void updateWeaponIndex(){
		if(weapons.Length > 1){
			weapon = weapons[++weaponIndex % weapons.Length];
		}
	}
	
	protected void seizeFire(){
		for(int i = 0; i < weapons.Length; i++){
			weapons[i].seizeFire();
		}
	}
	
	protected void Fire(){
		for(int i = 0; i < weapons.Length; i++){
			weapons[i].fire();
		}
	}
	
	
	/// <summary>
	/// Resets full health and clears the dead flag so a pooled unit can be reused.
	/// </summary>
	protected virtual void getAlive(){
		life = maxLife;
		isDead = false;
	}
	
	/// <summary>
	/// Allies take the enemy-bullet container tag and enemies take the player one.
	/// </summary>
	private void setupSide(){
		if(forceSide == FORCE_SIDE.ally){
			bulletsContainer = GameObject.FindGameObjectWithTag("TAG_ENEMY_BULLETS_CONTAINER").transform;	
			
		}else if(forceSide == FORCE_SIDE.enemy){
			bulletsContainer = GameObject.FindGameObjectWithTag("TAG_PLAYER_BULLETS_CONTAINER").transform;				
		}
	}
	
	
	//============================================================
	
	private void OnTriggerEnter2D(Collider2D other){		
		if(other.gameObject.CompareTag("TAG_HEAL")){
			
		}
		else{
			// For enemies, onEnemyHit fires for any bullet contact, before the height check
			// decides whether damage applies.
			if(forceSide == FORCE_SIDE.enemy){
				if(other.gameObject.CompareTag("TAG_BULLET")){
					OS_GameController.instance.onEnemyHit(this);
	
					OS_Bullet bullet = other.gameObject.GetComponent<OS_Bullet>();
					// In joystick input mode, bullets hit enemies at any height level.
					if(bullet.targetHeightLevel == height_level || OS_ControlInput.instance.inputMode == OS_ControlInput.INPUT_MODE.joystick){
						if(bullet != null && !isDead) {
							applyDamage(bullet);
							bullet.Kill();
						}else{
							Destroy(other.gameObject);
						}			
						checkKill();
					}
				}
			}		
			else if(forceSide == FORCE_SIDE.ally){
				if(other.gameObject.CompareTag("TAG_BULLET")){
					OS_Bullet bullet = other.gameObject.GetComponent<OS_Bullet>();
					// For allies, a bullet must target the unit's own height level to hit.
					if(bullet.targetHeightLevel == height_level){
						if(bullet != null && !isDead) {
							applyDamage(bullet);
							bullet.Kill();
						}else{
							Destroy(other.gameObject);
						}			
						checkKill();
					}
				}else if(canTakePickups){
					if(other.gameObject.CompareTag("TAG_PICKUPS_COIN")){
						other.gameObject.GetComponent<OS_Pickup>().take(this);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Threat is added only for a shooter that still exists and is active, then the OnAggroUpdated
	/// hook runs so subclasses can react, for example by retargeting.
	/// </summary>
	protected void updateAggros(OS_Bullet bullet,float damage){
		if(bullet.hostMover != null && bullet.hostMover.gameObject.activeInHierarchy){
			aggros.add(bullet.hostMover,damage);
			OnAggroUpdated(bullet.hostMover);
		}
	}
	
	protected virtual void OnAggroUpdated(OS_LifeMover newAttacker){
		
	}
	
	//use by the custom post kill method , can override to do extra logic .
	public virtual void postKill(){
		
	}
	
	/// <summary>
	/// postKill runs before the Kill coroutine starts, while isDead is still false.
	/// </summary>
	protected void checkKill(){
		if(!hasLife() && !isDead){
			postKill();
			StartCoroutine(Kill());
		}
	}
	
	private void setSpriteColor(Color c){
		foreach(var spriteRenderer in spriteRenderes){
			spriteRenderer.color = c;
		}
	}
	
	private void restoreSpriteColor(){
		int i = 0;
		foreach(var spriteRenderer in spriteRenderes){
			spriteRenderer.color = originalColor[i];
			i++;
		}		
	}
	
	protected void FixedUpdate(){
	}
		
	protected override void Update(){                     
		base.Update();
		// For lifetime units, life counts down in seconds, and a kill check runs every frame once
		// it reaches 0.
		if(lifeType == LIFE_TYPE.lifeTime){
			life -= Time.deltaTime;
			if(life <= 0f){
				checkKill();
			}
		}
	}
	
	public virtual void LateUpdate(){		
		if(hasLoopSound){
			// The loop sound is started on each frame in which the squared speed is above 0.5, a
			// speed of about 0.71.
			if(this.Velocity.sqrMagnitude > 0.5f){
				AudioController.Play(sfx_unitSoundLP);
			}		
		}

		if(hitElapsedTimer > 0f){
			hitElapsedTimer -= Time.deltaTime;
			if(hitElapsedTimer <= 0f){
				restoreSpriteColor();
			}
		}

	}
		
	private GameObject healEffect;
	/// <summary>
	/// Setting isDead here, before any yield, blocks a second kill from checkKill while the
	/// explosions play.
	/// </summary>
	public IEnumerator Kill(){
		hitElapsedTimer = 0f;
		restoreSpriteColor();	
		if(healEffect != null){
			ObjectPoolController.Destroy(healEffect);
		}

		if(hasLoopSound){
			AudioController.Stop(sfx_unitSoundLP);
		}
		OS_ForcesController.instance.onForceDestroyed(this);
		
		isDead = true;
		if(anim){
			anim.SetTrigger("dead");
		}
		
		// Cuts speed to a tenth and locks steering so the body drifts briefly and stops.
		Velocity *= 0.1f;
		LockSteering = true;
		StandStill = true;
		
		AudioController.Play(sfx_dead);
		if(forceSide == FORCE_SIDE.enemy){
			OS_PickupManager.instance.genPickup(transform.position, this);
		}
		
		// Units with mechanical explosions keep their collider on during the blasts.
		if(!hasMechaExplosionEffect){
			GetComponent<Collider2D>().enabled = false;		
		}
		if(hasMechaExplosionEffect){
			// The spread and scale grow with unit_size: small gives ±0.4 and scale 0.8, medium
			// ±0.8 and 1.4, big ±1.2 and 2.0.
			float bound = ((int)unit_size + 1) * 0.4f;
			for(int i = 0; i < 10; i++){
				if(hasMechaExplosionEffect){
					OS_EffectManager.instance.genFx(fx_mecha_explosion,
					                                (Vector3)transform.position + 
					                                new Vector3(UnityEngine.Random.Range(bound, -bound),
					                            				UnityEngine.Random.Range(bound, -bound), 
					                            				0f)).transform.localScale = Vector3.one * ((int)unit_size * 0.6f + 0.8f);;		
				}
				// Ten blasts 0.1 seconds apart delay the pool return by about one second.
				yield return new WaitForSeconds(0.1f);	
			}
		}
		
		if(!fx_Kill_Effect.Equals(string.Empty)){
			OS_EffectManager.instance.genFx(fx_Kill_Effect, transform.position);
		}

		if(shakeCameraWhenKilled){
			// Shake strength is the size index, 0 for small, 1 for medium and 2 for big.
			OS_GameCameraController.instance.shake((int)unit_size * 1f);
		}
		
		// The object goes back to the pool rather than being destroyed, which is why Start resets
		// all state.
		ObjectPoolController.Destroy(gameObject);
	}
	
	public bool hasLife ()
	{
		return life > 0;
	}
	
	public bool needGetHealed ()
	{
		// True whenever life is below maxLife, provided maxLife is positive.
		return (1f - life / maxLife) > 0f;
	}
	
	public void doDamage (float n)
	{
		// Scaled damage is floored at 0; life 50, n 20 and multiplier 0.5 give 40, and an immune
		// unit takes nothing.
		life = Mathf.Max(life - n * mod_damageMultiplier, 0f);
		hitElapsedTimer = 0.08f;
		setSpriteColor(hitColor);
		if(hasHitSound){
			AudioController.Play(sfx_hit);
		}
	}
	
	/// <summary>
	/// Removes n percent of maxLife and ignores the multiplier, so it also hurts immune units;
	/// maxLife 200 and n 10 remove 20.
	/// </summary>
	public void doDamageMaxPercent(float n){
		life = Mathf.Max(life - maxLife * 0.01f*n, 0f);
		hitElapsedTimer = 0.5f;
		setSpriteColor(hitColor);
		if(hasHitSound){
			AudioController.Play(sfx_hit);
		}
		checkKill();
	}
	
	/// <summary>
	/// Unlike splash damage, there is no height check and no kill check here; the trigger handler
	/// does both.
	/// </summary>
	public void applyDamage(OS_Bullet b){
		float damage = OS_DamageManager.instance.getDamage(b.damageID, b.hostUnitAttackPowerLevel, damagable_type);
		doDamage(damage);
		updateAggros(b, damage);
	}
	
	public void applySplashDamage(OS_Bullet b){
		// Splash only hits units at the bullet's target height.
		if(b.targetHeightLevel != height_level){
			return;
		}
		
		float damage = OS_DamageManager.instance.getSplashDamage(b.damageID, b.hostUnitAttackPowerLevel, damagable_type);
		doDamage(damage);
		updateAggros(b, damage);
		checkKill();
	}
	
	public void forceKill(){
		life = 0f;
		checkKill();
	}
	
	/// <summary>
	/// Any earlier heal effect is returned to the pool first, so at most one effect is attached to
	/// the unit.
	/// </summary>
	public virtual void getHealed(OS_Bullet b){
		if(healEffect != null){
			ObjectPoolController.Destroy(healEffect);
		}
		
		healEffect = OS_EffectManager.instance.genFx(fx_heal, transform.position);
		healEffect.transform.parent = transform;
		
		// Subtracts the splash value the damage manager returns for the bullet, then caps life at
		// maxLife.
		life -= OS_DamageManager.instance.getSplashDamage(b.damageID, b.hostUnitAttackPowerLevel);
		if(life > maxLife){
			life = maxLife;
		}
	}
	
	public float healChanceweight;
	public float getHealChance ()
	{
		// Very low life dominates: with maxLife 100 and weight 1, life 50 gives 0.5 and life 4
		// gives 0.96 + 6 = 6.96.
		return (1 - life/ maxLife + 10f - Mathf.Min(10f, life))*healChanceweight;
	}
}
