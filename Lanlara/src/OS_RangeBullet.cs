/*
 * Explodes on Kill instead of vanishing. It gathers colliders within damageRadius on the target
 * layer and the PROP_BREAKABLE layer, spawns an effect and may shake the camera. Each ILife found
 * goes to doDamage, which subclasses override, before the bullet returns to the pool.
 */
using UnityEngine;
using System.Collections;

public class OS_RangeBullet : OS_Bullet {

	public string collideTargetLayer;
	public float damageRadius;
	public bool shakeCamera;
	public float shakeIntensity;
	public string fx_explosion;

	/// <summary>
	/// The radius is looked up only on the first Start; a pooled bullet reused later keeps that
	/// first value.
	/// </summary>
	bool setup;
	// Use this for initialization
	protected new void Start () {
		base.Start();
		if( ! setup ){
			damageRadius = OS_DamageManager.instance.getSplashRadius( damageID, hostUnitAttackPowerLevel );
			setup = true;			
		}
	}
	
	public override void Kill ()
	{
		// The isDestroyed guard stops a second Kill from starting another explosion.
		if( ! isDestroyed )
		{
			isDestroyed = true;
			StartCoroutine( coDoExplode() );
		}
	}

	IEnumerator coDoExplode()
	{
		int layermask = (1 << LayerMask.NameToLayer(collideTargetLayer)) | (1 << LayerMask.NameToLayer("PROP_BREAKABLE"));

		Collider2D[] hitColliders = Physics2D.OverlapCircleAll(new Vector2(transform.position.x, transform.position.y), damageRadius, layermask);

		int i = 0;
		genExplosionFX();
		if( shakeCamera )
		{
			BRANELOR_Shakable.instance.shakeCamera(0.8f * shakeIntensity, Vector3.one * 0.25f * shakeIntensity );
		}
		// One collider is handled per frame, so damage spreads over several frames. Unity's null
		// check skips objects destroyed in the meantime.
		while (i < hitColliders.Length) {

			if( hitColliders[i] != null )
			{
				
				ILife iLife = hitColliders[i].gameObject.GetComponent( typeof(ILife) ) as ILife;

				if( iLife != null )
				{
					doDamage( iLife );
				}
			}
			i++;
			yield return null;
		}
		
		yield return null;
		ObjectPoolController.Destroy(this.gameObject);//去掉原有对象
	}

	public virtual void doDamage( ILife l ) // 각 자식에서 오버라이딩 하세요.
	{

	}

	public virtual void genExplosionFX()
	{
		// An empty fx name falls back to the generic grenade explosion effect.
		if( ! fx_explosion.Equals( string.Empty ) )
		{
			OS_EffectManager.instance.genFx( fx_explosion, transform.position );
		}
		else
		{
			OS_EffectManager.instance.genFxGrenadeExplosion( transform.position );
		}
	}
}
