/*
 * Fires projectiles on a timer while canFire is set, spawns them through the object pool and aims
 * them by weapon type, then plays muzzle, sound, particle and trigger effects. Awake finds the
 * owning OS_StackFSM on the parent or grandparent, along with its OS_LifeMover. These supply the
 * target, the height levels and the attack power level copied into each projectile. Start picks
 * the bullet prefab, the first interval and the reload timers, and clears canFire, so fire() must
 * come after Start. Update alternates firing windows with reload pauses, and the effect timers
 * keep running down after seizeFire.
 */
using UnityEngine;

//Weapon = bullet gen + positioner
public class OS_Weapon : MonoBehaviour {

	public GameObject bulletPrefab;
	public GameObject[] bulletPrefabs;
	public float interval_max;
	public float interval_mod = 1;
	protected float elapsed;
	public float intervalRandom;
	protected float interval;
	public float fireRange;
	protected Transform bulletContainer;
	public enum WEAPON_TYPE {forward,to_commander,missile,grenade,air_bomb};
	public WEAPON_TYPE weaponType;


	public string sfx_fire;

	public Animator muzzle_fire_animator;

	public ParticleSystem[] fx_ActiveParticleSystem;
	public GameObject triggerEffect;
	public float fx_lifeTime;
	public float spread;
	public float delay;

	public OS_StackFSM fsm;

	public OS_LifeMover.HEIGHT_LEVEL heightLevel;

	protected OS_LifeMover lifeMover;

	/// <summary>
	/// Length of a reload pause, during which no shots are fired; 0 turns the reload cycle off.
	/// </summary>
	public float reloadTimeMax;
	/// <summary>
	/// Length of the firing window before each reload pause.
	/// </summary>
	public float reloadTime2Max;

	protected float reloadTime;
	protected float reloadTime2;

	public float scatterRadius;

	public float fx_triggerFxTimer;
	public float fx_elpasedTimer;

	public bool canFire = false;

	public void Awake() {
		//if there is no OS_StackFSM, get from parent
		if (fsm == null) {
			// Looks on the parent first, then on the grandparent.
			fsm = transform.parent.GetComponent<OS_StackFSM> ();

			if(fsm == null) {
				fsm = transform.parent.parent.GetComponent<OS_StackFSM>();
			}
			if (fsm == null) {
				Debug.LogException(new UnityException ("can't find OS_StackFSM in OS_Weapon"));
			}
		}
		if ( lifeMover == null ) {
			lifeMover = fsm.GetComponent<OS_LifeMover> ();
		}
	}

	protected float getInterval() {
		// Base interval plus a random extra, both scaled by interval_mod. For example,
		// interval_max 1, intervalRandom 0.4 and mod 0.5 give 0.5 to 0.7 seconds.
		return interval_max * interval_mod + Random.Range (0, intervalRandom * interval_mod);
	}


	// Use this for initialization
	public virtual void 
	Start () {
		if (bulletContainer == null) {
			bulletContainer	= GameObject.FindGameObjectWithTag ("TAG_PLAYER_BULLETS_CONTAINER").transform;
		}
		interval = getInterval ();

		if (fx_ActiveParticleSystem.Length > 0) {
			foreach (ParticleSystem p in fx_ActiveParticleSystem) 
				p.enableEmission = false;
		}

		if (triggerEffect) {
			triggerEffect.SetActive (false);
		}

		// Infinity makes the first Update with canFire fire at once. A positive delay instead
		// starts elapsed at delay, so the first shot waits interval minus delay, e.g. 2 - 0.5 =
		// 1.5 seconds.
		elapsed = float.PositiveInfinity;

		if (delay > 0) {
			elapsed = delay;
		}
		chooseBullet ();
		reloadTime = reloadTimeMax;
		reloadTime2 = reloadTime2Max;
		// Cancels any fire() call made before Start.
		canFire = false;
	}

	public void chooseBullet() {
		if (bulletPrefabs.Length > 0) {
			if (lifeMover == null) {
				lifeMover = fsm.GetComponent<OS_LifeMover> ();
			}
			int level = lifeMover.unitLevel.aAttackPowerLevel;
			// Picks the prefab by attack power level, clamped to the last entry; with 3 prefabs,
			// level 5 uses index 2.
			bulletPrefab = bulletPrefabs [Mathf.Min(level,bulletPrefabs.Length-1)];
		}

	}

	protected virtual Transform 
	genBullet() {
		Transform t =ObjectPoolController.Instantiate (bulletPrefab, transform.position, transform.rotation).transform; 
		return t;
	}

	// Update is called once per frame
	public virtual void 
	Update () {	
		if (canFire) {
			// elapsed keeps growing during a reload pause, so the first shot after the pause is
			// immediate.
			elapsed += Time.deltaTime;

			// Reload cycle: reloadTime2 counts down the firing window. Once it runs out,
			// reloadTime counts down a pause with no shots, and then both reset. With
			// reloadTime2Max 3 and reloadTimeMax 1, the weapon fires for 3 s, holds for 1 s, and
			// repeats.
			if (reloadTime > 0) {
				reloadTime2 -= Time.deltaTime;
				if (reloadTime2 <= 0) {
					reloadTime -= Time.deltaTime;
					if (reloadTime > 0) {
						// This return also skips the effect timers below, so they pause during a
						// reload.
						return;
					} else {
						reloadTime = reloadTimeMax;
						reloadTime2 = reloadTime2Max;
					}
				}

			}

			if (elapsed > interval) {
				interval = getInterval ();
				elapsed = 0f;

				if (weaponType == OS_Weapon.WEAPON_TYPE.forward) {
					
					Transform t = genBullet ();

					OS_Bullet b = t.GetComponent<OS_Bullet> ();
					// The target is copied at spawn; targetHeightLevel is only updated when the
					// hunted target has a life mover.
					b.attackTarget = fsm.HuntingTarget;

					b.hostMover = lifeMover;
					if (fsm.huntingTargetLifeMover != null) {
						b.targetHeightLevel = fsm.huntingTargetLifeMover.height_level;
					}
					b.fromHeightLevel = lifeMover.height_level;
					b.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;

					t.parent = bulletContainer;
					// Random turn of up to spread degrees either way around z.
					if(spread!=0)
						t.Rotate (0,0, Random.Range(-spread,spread));
				} else if (weaponType == WEAPON_TYPE.grenade) {
					
					Transform parent = transform.parent;
					if (parent != null) {
						// Reads the target through the direct parent's OS_StackFSM and spawns
						// nothing if there is no target. FallPosition is the target's position at
						// the moment of firing.
						Transform fsm_huntingTarget = parent.GetComponent<OS_StackFSM>().HuntingTarget;
						if (fsm_huntingTarget != null) {
							OS_Grenade g = genBullet().GetComponent<OS_Grenade> ();
							g.attackTarget = fsm.HuntingTarget;

							g.transform.parent = bulletContainer;
							g.StartPosition = transform.position;

							if (fsm.huntingTargetLifeMover != null) {
								g.targetHeightLevel = fsm.huntingTargetLifeMover.height_level;
							}

							g.hostMover = lifeMover;
							g.fromHeightLevel = lifeMover.height_level;
							//when attackTarget is destroyed at runtime to use fsm.HuntingTarget is abnormal
							g.FallPosition = fsm_huntingTarget.position;
							g.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;
						}
					}
				} else if (weaponType == WEAPON_TYPE.air_bomb) {
					if (transform.parent != null) {
						OS_SkyBomb s = genBullet ().GetComponent<OS_SkyBomb> ();
						if (scatterRadius > 0) {
							// Moves the drop point to a random spot inside a square of half-width
							// scatterRadius.
							s.transform.position = transform.position + new Vector3 (Random.Range (-scatterRadius, scatterRadius), Random.Range (-scatterRadius, scatterRadius), 0);
						}
						s.transform.parent = bulletContainer;
						if (fsm.huntingTargetLifeMover != null) {
							s.targetHeightLevel = fsm.huntingTargetLifeMover.height_level;
						}
						s.hostMover = lifeMover;
						s.fromHeightLevel = lifeMover.height_level;
						// Start and fall positions are the same spot, so the bomb lands where it
						// spawns.
						s.StartPosition = s.transform.position;
						s.FallPosition = s.transform.position;
						s.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;
					}
				} else if (weaponType == WEAPON_TYPE.to_commander) {
					Transform t = genBullet ();
					t.position = transform.position;
					// Aims along the Atan2(dy, dx) angle to the commander; a commander straight
					// above gives 90 degrees.
					t.rotation = Quaternion.Euler (0, 0, Mathf.Atan2 (OS_GameController.instance.commander.transform.position.y - transform.position.y, OS_GameController.instance.commander.transform.position.x - transform.position.x) * Mathf.Rad2Deg);
					t.parent = bulletContainer;

				} else if (weaponType == WEAPON_TYPE.missile) {
					OS_Missile missile = genBullet ().GetComponent<OS_Missile>();
					missile.transform.position = transform.position;
					// Adds a random turn of up to 8 degrees either way.
					missile.transform.rotation = Quaternion.Euler( transform.rotation.eulerAngles + new Vector3(0,0,Random.Range(-8f,8f)) );
					missile.transform.parent = bulletContainer;
					missile.attackTarget = fsm.HuntingTarget;

					missile.hostMover = lifeMover;

					missile.setTarget( transform.GetComponentInParent<OS_StackFSM>().HuntingTarget );
					missile.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;

					if (fsm.huntingTargetLifeMover != null) {
						missile.targetHeightLevel = fsm.huntingTargetLifeMover.height_level; 
					}
					missile.fromHeightLevel = lifeMover.height_level;
				}

				// These effects run once per elapsed interval for every weapon type, even when the
				// grenade branch spawned nothing.
				if (muzzle_fire_animator) {
					muzzle_fire_animator.SetTrigger ("fire");
				}

				if (sfx_fire != string.Empty) {
					AudioController.Play (sfx_fire);
				}

				if (fx_ActiveParticleSystem.Length > 0) {
					setFxActive ();
				}

				if (triggerEffect)
					triggerFX ();


			}
		}

		// This sits outside the canFire check, so effects still switch off after seizeFire.
		if (fx_elpasedTimer > 0) {
			fx_elpasedTimer -= Time.deltaTime;
			if (fx_elpasedTimer <= 0) {
				foreach (ParticleSystem p in fx_ActiveParticleSystem) 
					p.enableEmission = false;
			}

		}

		if (fx_triggerFxTimer > 0) {
			fx_triggerFxTimer -= Time.deltaTime;
			if (fx_triggerFxTimer <= 0) {
				triggerEffect.SetActive(false);
			}

		}
			
	}

	protected void triggerFX() {
		// The trigger effect shows for a fixed 0.1 s.
		fx_triggerFxTimer = 0.1f;
		triggerEffect.SetActive (true);
	}

	protected void setFxActive() {
		// Each shot restarts the particle window, so steady fire keeps emission on.
		fx_elpasedTimer = fx_lifeTime;

		foreach (ParticleSystem p in fx_ActiveParticleSystem) 
			p.enableEmission = true;
	}

	public void fire() {
		canFire = true;
	}

	public void seizeFire() {
		canFire = false;
	}
}
