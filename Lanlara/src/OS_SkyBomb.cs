/*
 * A bomb that drops for dropTime seconds. While it falls, its body shrinks along a quarter cosine
 * from originalScale plus extraScale down to originalScale, and its collider stays off. When it
 * hits, the collider is switched on and splash damage is applied to the target.
 */
using UnityEngine;

public class OS_SkyBomb : OS_RangeBullet
{
    public CircleCollider2D col;
    public Transform bodyTransform;

    public Vector3 FallPosition { get; set; }
    public Vector3 StartPosition { get; set; }

    private float originalScale;

    public float dropTime;

    protected void Start()
    {
        base.Start();

        col.enabled = false;

        lifeTime = dropTime;
        // Captured only while still zero, so a later Start keeps the first size rather than a
        // scaled one.
        if (originalScale == 0 ) {
            originalScale = bodyTransform.localScale.x;
        }
    }

    private float extra_scale;
    public float extraScale = 1f;

    protected void Update()
    {
        base.Update();
        // elapsed / lifeTime runs from 0 to 1, so the cosine goes from 1 to about 0. Halfway
        // through, cos(0.785) is about 0.71, giving originalScale + 0.71 * extraScale.
        extra_scale = Mathf.Cos((elapsed / lifeTime) * (3.14f/2f)) * extraScale;
        bodyTransform.localScale = new Vector3(originalScale + extra_scale, originalScale + extra_scale, 1);
    }

    public override void doDamage(ILife m)
    {
        col.enabled = true;
        m.applySplashDamage(this);
    }
}
