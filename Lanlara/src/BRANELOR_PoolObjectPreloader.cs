/*
 * Preloads each assigned, non-null prefab into ObjectPoolController at Start.
 */
using UnityEngine;

public class BRANELOR_PoolObjectPreloader : MonoBehaviour {

    public GameObject[] preloadPrefabs;

    public string searchPath;

    void Start()
    {
        foreach(GameObject obj in preloadPrefabs)
        {
            if (obj != null)
                ObjectPoolController.Preload(obj);
        }
    }
}
