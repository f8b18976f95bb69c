using UnityEngine;

/// <summary>
/// Life or cp pickup: when taken it reports itself to the achievement manager, whose
/// OnItemAquired listeners refill the commander, and goes back to the pool.
/// </summary>
public class OS_Item : OS_Pickup {

    public enum ITEM_TYPE { hp, cp }

    public ITEM_TYPE item_type;

    public override void take(OS_LifeMover host) {
        if (item_type == ITEM_TYPE.hp) {
            OS_GameAchievementManager.instance.onTakeLife(host, this);
        } else if (item_type == ITEM_TYPE.cp) {
            OS_GameAchievementManager.instance.onTakeCP(host, this);
        }
        AudioController.Play(sfx_pickup);
        ObjectPoolController.Destroy(gameObject);
    }
}
