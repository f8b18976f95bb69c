/*
 * Implements a range bullet whose collider stays off until it deals damage, then turns the
 * collider on and applies splash damage through the hit ILife. It has no explosion effect of its
 * own, because genExplosionFX is overridden to do nothing. Start also zeroes lifeTime and caches
 * the body's x scale.
 */
using UnityEngine;

public class OS_OilDrumBullet : OS_RangeBullet {

    public CircleCollider2D col;
    public Vector3 FallPosition { get; set; }
    public Vector3 StartPosition { get; set; }

    protected new void Start()
    {
        base.Start();
        col.enabled = false;
        this.lifeTime = 0f;
        originalScale = bodyTransform.localScale.x;
    }

    public Transform bodyTransform;
    float originalScale;
    float extra_scale;
    public float extraScale = 1f;

    protected new void Update()
    {
        base.Update();
    }

    public override void doDamage(ILife m)
    {
        col.enabled = true;
        m.applySplashDamage(this);
    }

    public override void genExplosionFX()
    {

    }
}
