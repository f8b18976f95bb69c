/*
 * Base class for pickups. It fires the animator's initial trigger both on Start and on
 * reactivation from the pool, and take does nothing until a subclass overrides it.
 */
using UnityEngine;

public class OS_Pickup : MonoBehaviour {

    public Animator spriteAnimator;
    public string initialTrigger;
    public string sfx_pickup;

    void OnPoolableObjectActivated()
    {
        // Unlike Start, this does not check spriteAnimator for null.
        spriteAnimator.SetTrigger(initialTrigger);
    }

    public virtual void Start()
    {
        if (spriteAnimator != null) {
            spriteAnimator.SetTrigger(initialTrigger);
        }
    }

    public virtual void take(OS_LifeMover host)
    {}

}
