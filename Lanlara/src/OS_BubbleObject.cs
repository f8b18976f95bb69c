using UnityEngine;

/// <summary>
/// Effect bubble (such as the exclamation over a new enemy) that stays over its host while the
/// effect plays and goes back to the pool when the host is gone.
/// </summary>
public class OS_BubbleObject : MonoBehaviour {

    [HideInInspector] public Transform host;

    void LateUpdate() {
        if (host == null || !host.gameObject.activeInHierarchy) {
            host = null;
            ObjectPoolController.Destroy(gameObject);
            return;
        }
        transform.position = host.position;
    }
}
