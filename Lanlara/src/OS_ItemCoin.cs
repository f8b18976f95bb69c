using UnityEngine;

/// <summary>
/// Coin pickup worth cnt coins, dropped where an enemy died or a prop broke.
/// </summary>
public class OS_ItemCoin : OS_Pickup {

    [HideInInspector] public int cnt;

    public void setPosition(Vector3 pos) {
        transform.position = pos;
    }

    public override void take(OS_LifeMover host) {
        OS_GameAchievementManager.instance.onTakeCoin(host, cnt);
        AudioController.Play(sfx_pickup);
        ObjectPoolController.Destroy(gameObject);
    }
}
