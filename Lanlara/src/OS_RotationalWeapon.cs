/*
 * Fires on a timer while canFire is set. It counts elapsed time, applies a fire/pause reload
 * cycle, and when elapsed exceeds interval spawns a pooled projectile chosen by weaponType. Each
 * shot then sets off the muzzle animation, sound, particles and trigger effect. The particle and
 * trigger effect timers at the end count down every frame, even while the weapon cannot fire.
 */
using UnityEngine;

public class OS_RotationalWeapon : OS_Weapon {

	public override void Update () {
		if( canFire )
		{
			elapsed += Time.deltaTime;

			// When reloadTime is set, reloadTime2 times the firing window. Once that window runs
			// out, reloadTime counts down and the method returns early until it expires, then both
			// reset. For example, maxima of 2 and 1 give about 2 s of firing and 1 s of pause. The
			// early return also skips the effect timers for those frames.
			if( reloadTime > 0f )
			{
				reloadTime2 -= Time.deltaTime;
				
				if( reloadTime2 <= 0 )
				{
					reloadTime -= Time.deltaTime;
					
					if( reloadTime > 0f )
					{
						return;
					}
					
					reloadTime = reloadTimeMax;
					reloadTime2 = reloadTime2Max;
				}
			}
			if( elapsed > interval) {
				// The interval is recomputed after every shot, so shot spacing can vary.
				interval = getInterval();
				
				
				elapsed = 0;
				
				if( weaponType == WEAPON_TYPE.forward )
				{
					
					Transform bulletTransform = ObjectPoolController.Instantiate(bulletPrefab, transform.position, transform.rotation ).transform;
					bulletTransform.parent = bulletContainer;
					OS_Bullet newBullet = bulletTransform.GetComponent<OS_Bullet>();
					if( fsm.huntingTargetLifeMover != null ){
						newBullet.targetHeightLevel = fsm.huntingTargetLifeMover.height_level; // target height
					}
					
					newBullet.fromHeightLevel = lifeMover.height_level; // from height
					newBullet.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel; // 대미지 속성 보정
					newBullet.hostMover = lifeMover; // hostID.
					
					if( spread != 0 )
					{
						// With spread 10, the bullet turns by a random angle between -10 and 10
						// degrees.
						bulletTransform.Rotate( 0,0,Random.Range( - spread , spread) );
					}
				}
				else if( weaponType == WEAPON_TYPE.grenade)
				{
					// Fires only if the grandparent has an OS_FSM_Marine with a target; otherwise
					// no grenade appears, though elapsed was already reset.
					if( transform.parent.parent.GetComponent<OS_FSM_Marine>() != null && transform.parent.parent.GetComponent<OS_FSM_Marine>().HuntingTarget != null )
					{
						
						OS_Grenade newGrenade = ObjectPoolController.Instantiate(bulletPrefab, transform.position, transform.rotation ).GetComponent<OS_Grenade>();
						newGrenade.transform.parent = bulletContainer;
						newGrenade.StartPosition = transform.position;
						newGrenade.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;
						newGrenade.hostMover = lifeMover;
						
						if( fsm.huntingTargetLifeMover != null ){
							newGrenade.targetHeightLevel = fsm.huntingTargetLifeMover.height_level;
						}
						newGrenade.fromHeightLevel = lifeMover.height_level;
						
						// The landing point is the target's position at the moment of firing.
						newGrenade.FallPosition =
						transform.parent.parent.GetComponent<OS_FSM_Marine>().HuntingTarget.position;
					}
				}
				else if( weaponType == WEAPON_TYPE.to_commander)
				{
					// Aims straight at the commander; this bullet gets no host, height or attack
					// level data.
					ObjectPoolController.Instantiate(bulletPrefab, transform.position, Quaternion.Euler(0,0,Mathf.Atan2( OS_GameController.instance.commander.transform.position.y - transform.position.y, OS_GameController.instance.commander.transform.position.x - transform.position.x ) * Mathf.Rad2Deg) ).transform.parent = bulletContainer;
					
				}
				else if( weaponType == WEAPON_TYPE.missile )
				{
					// Launches at the current facing plus a random offset of up to 60 degrees
					// either way, and homes on the nearest OS_FSM_Marine's target.
					OS_Missile newMissile = ObjectPoolController.Instantiate(bulletPrefab, transform.position, Quaternion.Euler( transform.rotation.eulerAngles + new Vector3( 0 ,0 , Random.Range(-60f, 60f) ) )).GetComponent<OS_Missile>();
					newMissile.transform.parent = bulletContainer;
					newMissile.setTarget( transform.parent.GetComponentInParent<OS_FSM_Marine>().HuntingTarget );
					newMissile.hostUnitAttackPowerLevel = lifeMover.unitLevel.aAttackPowerLevel;
					newMissile.hostMover = lifeMover;
					if( fsm.huntingTargetLifeMover != null ){
						newMissile.targetHeightLevel = fsm.huntingTargetLifeMover.height_level;

					}
					newMissile.fromHeightLevel = lifeMover.height_level;
					
				}
				
				if( muzzle_fire_animator )
				{
					muzzle_fire_animator.SetTrigger("fire");
				}
				
				if( sfx_fire != string.Empty )
				{
					AudioController.Play( sfx_fire );
				}
				
				
				if( fx_ActiveParticleSystem.Length > 0 )
				{
					setFxActive();
					
					
					
				}
				
				
				if( triggerEffect )
				{
					
					triggerFX();
				}
				
				
				
			}
		}
		// Particle emission stops once this timer runs out.
		if( fx_elpasedTimer > 0 )
		{
			fx_elpasedTimer -= Time.deltaTime;
			
			if( fx_elpasedTimer <= 0 )
			{
				
				foreach( ParticleSystem particle in fx_ActiveParticleSystem )
				{
					particle.enableEmission = false;
				}
			}
		}
		
		
		// The trigger effect object is hidden once its timer runs out.
		if( fx_triggerFxTimer > 0 )
		{
			fx_triggerFxTimer -= Time.deltaTime;
			if( fx_triggerFxTimer <= 0 )
			{
				triggerEffect.SetActive(false);
			}
		}
	}
}
