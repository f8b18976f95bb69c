using UnityEngine;

/// <summary>
/// Thrown grenade: travels from StartPosition to FallPosition (the target's place when thrown)
/// over lifeTime, then explodes as a range bullet and splashes whatever is near where it landed.
/// </summary>
public class OS_Grenade : OS_RangeBullet {

    public Vector3 StartPosition { get; set; }
    public Vector3 FallPosition { get; set; }

    public override void doMove() {
        if (isDestroyed) return;
        // Lerp clamps, so after lifeTime the grenade rests on FallPosition until it explodes.
        transform.position = Vector3.Lerp(StartPosition, FallPosition, lifeTime > 0f ? elapsed / lifeTime : 1f);
    }

    public override void doDamage(ILife l) {
        l.applySplashDamage(this);
    }
}
