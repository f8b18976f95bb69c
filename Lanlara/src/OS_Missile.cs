/*
 * Drives a homing missile built on OS_Bullet. Update ages it, kills it after lifeTime, and
 * otherwise picks the furthest enemy within range whenever it has no target. doMove ramps up the
 * forward speed and turns toward the target. Kill hides the sprite, stops both trails, spawns an
 * explosion and returns the object to the pool one second later. The pool activation hook resets
 * the particle trail and the line trail for reuse.
 */
using UnityEngine;
using System.Collections;

public class OS_Missile : OS_Bullet {

    public ParticleSystem fx_trail;
    public TrailRenderer trail_renderer;
    /// <summary>
    /// Caches the trail renderer's configured time so it can be restored after the trail is cut on
    /// reactivation or on Kill.
    /// </summary>
    private float trail_time = 0f;

    private float lerpSpeed = 3;
    private float currentForwardSpeed = 0f;
    private float targetAngle;
    private Vector3 error;
    private float errorMag;
    public Transform _target;
    private float currentDist;
    private float longestDistance = float.PositiveInfinity;
    public float missileRange = 12f;

    // Use this for initialization
    void Start()
    {
        base.Start();
        // Reads the time only while the cache is still unset, so a pooled instance keeps the value
        // it got on its first Start.
        if (trail_time <= 0 && trail_renderer != null) trail_time = trail_renderer.time;
        lerpSpeed = 3f;
        currentForwardSpeed = 0f;

        StartCoroutine(coEnableTrail());
    }

    IEnumerator OnPoolableObjectActivated()
    {
        StartCoroutine(coEnableTrail());
        if (trail_renderer) {
            // The time stays at -1 for one frame and is then restored from the cache.
            trail_renderer.time = -1;
            yield return null;
            trail_renderer.time = trail_time;
        }
    }

    /// <summary>
    /// Clears the particles and holds emission off for exactly one frame before turning it back on,
    /// so nothing is emitted on the first frame after spawn or reuse.
    /// </summary>
    IEnumerator coEnableTrail()
    {
        if (fx_trail) {
            fx_trail.GetComponent<ParticleSystem>().Clear();
            fx_trail.enableEmission = false;
        }
        yield return null;
        if (fx_trail) {
            fx_trail.enableEmission = true;
        }
    }

    public void setTarget(Transform target)
    {
        this._target = target;
    }

    protected override void Update()
    {

        this.elapsed += Time.deltaTime;
        // The isDestroyed check keeps Kill from running again each frame while the delayed pool
        // return is pending.
        if (!isDestroyed && this.elapsed > this.lifeTime) {
            Kill();
        } else {
            if (_target == null) {
                _target = getFurthestEnemy();
            }
        }
    }

    public override void doMove()
    {
        if (isDestroyed) return;

        // Once past two seconds, both lerps run each frame: first lerpSpeed is pulled toward 60,
        // then toward 8 at 2.4 times the rate.
        if (elapsed > 2f) {
            lerpSpeed = Mathf.Lerp(lerpSpeed, 60f, Time.deltaTime);
        }
        if (elapsed > 1f) {
            lerpSpeed =  Mathf.Lerp(lerpSpeed , 8f  , Time.deltaTime * 2.4f);
            currentForwardSpeed = Mathf.Lerp(currentForwardSpeed, speed, Time.deltaTime * 2f);
        } else {
            currentForwardSpeed = Mathf.Lerp(currentForwardSpeed, speed, Time.deltaTime * 0.6f);
        }
        // Moves in local space along the base velocity, scaled by the ramped forward speed, which
        // eases toward speed at 0.6×dt in the first second and at 2×dt afterwards.
        this.transform.Translate(velocity * Time.deltaTime * currentForwardSpeed);

        if (_target != null && _target.gameObject.activeSelf) {
            error = _target.position - this.transform.position;
            targetAngle = Mathf.Atan2(error.y , error.x) * Mathf.Rad2Deg;
            // In the first half second lerpSpeed is forced to 0.2 and errorMag keeps its previous
            // value, which is 0 on a fresh instance, so a new missile barely turns or does not
            // turn. Afterwards the turn rate scales with distance up to 1.5 units. Example: with
            // distance 1, lerpSpeed 8 and dt 0.016, the lerp factor is 0.128.
            if (elapsed > 0.5f) {
                errorMag = Mathf.Clamp(error.magnitude, 0 ,1.5f);
            } else {
                lerpSpeed = 0.2f;
            }
            this.transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(this.transform.rotation.eulerAngles.z, targetAngle, Time.deltaTime * lerpSpeed * errorMag));
        }
    }

    void doKill()
    {
        ObjectPoolController.Destroy(this.gameObject);
    }

    /// <summary>
    /// Scans the direct children of enemyContainer and keeps the one with the largest squared
    /// distance below missileRange². With a range of 12 the limit is 144. It returns null when no
    /// enemy is in range.
    /// </summary>
    Transform getFurthestEnemy()
    {
        currentDist = 0f;
        longestDistance = float.NegativeInfinity;
        Transform target = null;
        foreach (Transform t in OS_GameController.instance.enemyContainer) {
            currentDist = (t.position - this.transform.position).sqrMagnitude;
            if (currentDist < missileRange * missileRange && currentDist > longestDistance) {
                longestDistance = currentDist;
                target = t;
            }
        }
        return target;
    }
        
    public override void Kill()
    {
        isDestroyed = true;
        sprite.gameObject.SetActive(false);
        if (fx_trail) fx_trail.enableEmission = false;
        if (trail_renderer) trail_renderer.time = 0;
        OS_EffectManager.instance.genFxMissileExplosion(this.transform.position);
        // The pool return is delayed by one second, so the object stays in the scene, hidden, for
        // that time.
        Invoke("doKill", 1f);
    }

    
}
