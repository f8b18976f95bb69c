using UnityEngine;

/// <summary>
/// Base of every shot: it flies along its own right axis at speed, carries who fired it, at what
/// attack power level and between which height levels, and is killed when lifeTime runs out.
/// Kill returns it to the pool; subclasses override Kill, Update and doMove.
/// </summary>
public class OS_Bullet : MonoBehaviour {

    /// <summary>
    /// Row of the damage table (OS_DamageManager) that this shot deals.
    /// </summary>
    public string damageID;
    public float speed;
    public float lifeTime;
    public SpriteRenderer sprite;

    [HideInInspector] public Transform attackTarget;
    [HideInInspector] public OS_LifeMover hostMover;
    [HideInInspector] public int hostUnitAttackPowerLevel;
    [HideInInspector] public OS_LifeMover.HEIGHT_LEVEL fromHeightLevel;
    [HideInInspector] public OS_LifeMover.HEIGHT_LEVEL targetHeightLevel;

    /// <summary>
    /// Direction of travel in the bullet's own space; the weapon turns the bullet to aim it.
    /// </summary>
    protected Vector3 velocity = Vector3.right;
    protected float elapsed;
    protected bool isDestroyed;

    /// <summary>
    /// Pooled bullets come back through Start, so the timer, the kill flag and a sprite hidden by
    /// the last Kill are reset here.
    /// </summary>
    protected void Start() {
        elapsed = 0f;
        isDestroyed = false;
        if (sprite != null) {
            sprite.gameObject.SetActive(true);
        }
    }

    protected virtual void Update() {
        elapsed += Time.deltaTime;
        if (!isDestroyed && elapsed > lifeTime) {
            Kill();
        }
    }

    void FixedUpdate() {
        doMove();
    }

    public virtual void doMove() {
        if (isDestroyed) return;
        transform.Translate(velocity * speed * Time.deltaTime);
    }

    public virtual void Kill() {
        isDestroyed = true;
        ObjectPoolController.Destroy(gameObject);
    }
}
