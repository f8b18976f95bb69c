/*
 * Splits each shot into an aiming phase and a fire. When the interval passes, it shows the laser
 * guide and tells fsm_sniper to hold for cooltimeBeforShot; when that time runs out, it fires one
 * pooled bullet. Its Update replaces the base one, so the reload cycle and the per-type aiming do
 * not run here.
 */
using UnityEngine;

public class OS_Weapon_SniperRifle : OS_Weapon {

	public float cooltimeBeforShot;
	public GameObject laserGuide;
	public OS_FSM_Sniper fsm_sniper;

	private float coolTimeBeforShotTimer;
	private bool isSniperSHot;

	public override void Start ()
	{
		isSniperSHot = false;
		laserGuide.SetActive (false);
		base.Start ();
	}

	// Update is called once per frame
	public override void 
	Update () {		
		if (canFire) {
			elapsed += Time.deltaTime;
			if (!isSniperSHot) {
				// The interval is only checked while not aiming, and elapsed restarts when aiming
				// begins, so the aim time counts toward the next interval.
				if (elapsed > interval) {
					interval = getInterval ();
					elapsed = 0f;
	
					// Only forward weapons start an aim; other types just reset the interval.
					if (weaponType == WEAPON_TYPE.forward) {
						coolTimeBeforShotTimer = cooltimeBeforShot;
						laserGuide.SetActive (true);
						isSniperSHot = true;
						fsm_sniper.onNeedLockRation (cooltimeBeforShot);
					}
				}
			}
	
			if (isSniperSHot) {
				coolTimeBeforShotTimer -= Time.deltaTime;
				if (coolTimeBeforShotTimer <= 0) {
					isSniperSHot = false;
					laserGuide.SetActive (false);
					GameObject t = ObjectPoolController.Instantiate (bulletPrefab, transform.position, transform.rotation);	
					t.transform.parent = bulletContainer;
					// Unlike the base forward shot, this bullet gets no attack target or height
					// levels here.
					OS_Bullet b = t.GetComponent <OS_Bullet>();

					b.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;
					b.hostMover = lifeMover;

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
		}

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
}
