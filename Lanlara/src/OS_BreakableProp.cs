using UnityEngine;

/// <summary>
/// Prop that bullets and splashes can break (on the PROP_BREAKABLE layer): damage comes from the
/// damage table like a unit's; when its life runs out it drops a pickup, plays its break effect and
/// goes back to the pool.
/// </summary>
public class OS_BreakableProp : MonoBehaviour, ILife {

    public float maxLife;
    public OS_LifeMover.DAMAGABLE_TYPE damagable_type = OS_LifeMover.DAMAGABLE_TYPE.ground_mechanic;
    /// <summary>
    /// Effect key of OS_EffectManager; empty means none.
    /// </summary>
    public string fx_break;

    float life;

    /// <summary>
    /// Pooled props come back through Start, so life is refilled here.
    /// </summary>
    void Start() {
        life = maxLife;
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (!other.gameObject.CompareTag("TAG_BULLET")) return;
        OS_Bullet b = other.gameObject.GetComponent<OS_Bullet>();
        if (b == null || life <= 0f) return;
        doDamage(OS_DamageManager.instance.getDamage(b.damageID, b.hostUnitAttackPowerLevel, damagable_type));
        b.Kill();
    }

    public void applySplashDamage(OS_Bullet b) {
        doDamage(OS_DamageManager.instance.getSplashDamage(b.damageID, b.hostUnitAttackPowerLevel, damagable_type));
    }

    void doDamage(float damage) {
        // Already broken props ignore further hits, so the pickup drops only once.
        if (life <= 0f) return;
        life -= damage;
        if (life <= 0f) {
            OS_PickupManager.instance.genPickup(transform.position, this);
            if (!string.IsNullOrEmpty(fx_break)) {
                OS_EffectManager.instance.genFx(fx_break, transform.position);
            }
            ObjectPoolController.Destroy(gameObject);
        }
    }
}
