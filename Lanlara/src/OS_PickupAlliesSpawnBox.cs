/*
 * A pickup box that spawns an ally once. The first take opens it, plays two sounds, disables its
 * collider and spawns one randomly chosen unit type at its position. Any box that leaves the
 * camera is returned to the pool, whether taken or not.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS_PickupAlliesSpawnBox : OS_Pickup {

    public BoxCollider2D collider_box;
    public List<OS_LifeMover.UNIT_TYPE> units;
    public string sfx_released_voice;
    public bool taken;

    public void setUnits(List<OS_LifeMover.UNIT_TYPE> m)
    {
        // Copies the list, so changes the caller makes later do not affect the box.
        this.units = new List<OS_LifeMover.UNIT_TYPE>();
        foreach (OS_LifeMover.UNIT_TYPE t in m) {
            this.units.Add(t);
        }
    }

    public override void Start()
    {
        base.Start();
        // Re-enabling the collider and clearing taken makes the box takeable again after the pool
        // hook calls this.
        collider_box.enabled = true;
        taken = false;
    }

    /// <summary>
    /// A box reused from the pool gets no second Start, so it is made takeable again here.
    /// </summary>
    void OnPoolableObjectActivated()
    {
        Start();
    }
    
    void Update()
    {
        if (OS_GameCameraController.instance.isOutOfCamera(this.transform)) {
            ObjectPoolController.Destroy(this.gameObject);
        }
    }

    public override void take(OS_LifeMover host)
    {
        // The taken flag keeps repeated contacts from spawning more than one ally.
        if (taken == true) return;
        taken = true;
        spriteAnimator.SetTrigger("open");
        AudioController.Play(sfx_pickup);
        AudioController.Play(sfx_released_voice);
        collider_box.enabled = false;
        // Random.Range with ints excludes the upper bound, so three units give an index of 0 to 2.
        // An empty list throws here.
        OS_SpawnManager.instance.doAllyExtraSpawn(units[UnityEngine.Random.Range(0, units.Count)] , true, this.transform.position);
    }
}
