// Stand-in for ClockStone Audio Toolkit's ObjectPoolController: pools instances of prefabs that carry a PoolableObject, plain Instantiate/Destroy for others.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolController
{
    private static readonly Dictionary<GameObject, List<PoolableObject>> pools = new Dictionary<GameObject, List<PoolableObject>>();

    public static GameObject Instantiate(GameObject prefab)
    {
        return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>
    /// A poolable prefab gives back a deactivated instance from its pool when there is one (else a new one),
    /// activated and sent OnPoolableObjectActivated; any other prefab is simply instantiated.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab.GetComponent<PoolableObject>() == null)
            return (GameObject)Object.Instantiate(prefab, position, rotation);

        PoolableObject instance = Take(prefab);
        if (instance == null)
        {
            GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
            instance = go.GetComponent<PoolableObject>();
            instance.pooledFrom = prefab;
        }
        else
        {
            instance.inPool = false;
            instance.transform.position = position;
            instance.transform.rotation = rotation;
        }
        instance.gameObject.SetActive(true);
        instance.gameObject.BroadcastMessage("OnPoolableObjectActivated", SendMessageOptions.DontRequireReceiver);
        return instance.gameObject;
    }

    /// <summary>A pooled instance is deactivated and kept for reuse; anything else is destroyed.</summary>
    public static void Destroy(GameObject obj)
    {
        PoolableObject poolable = obj.GetComponent<PoolableObject>();
        if (poolable == null || poolable.pooledFrom == null)
        {
            Object.Destroy(obj);
            return;
        }
        if (poolable.inPool)
            return;
        poolable.inPool = true;
        obj.SetActive(false);
        Pool(poolable.pooledFrom).Add(poolable);
    }

    /// <summary>Makes one instance of a poolable prefab ahead of time and keeps it in the pool.</summary>
    public static void Preload(GameObject prefab)
    {
        if (prefab.GetComponent<PoolableObject>() == null)
            return;
        GameObject go = (GameObject)Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
        PoolableObject instance = go.GetComponent<PoolableObject>();
        instance.pooledFrom = prefab;
        Destroy(go);
    }

    private static PoolableObject Take(GameObject prefab)
    {
        List<PoolableObject> pool = Pool(prefab);
        while (pool.Count > 0)
        {
            PoolableObject instance = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            // Instances destroyed meanwhile (e.g. by a scene change) are dropped.
            if (instance != null)
                return instance;
        }
        return null;
    }

    private static List<PoolableObject> Pool(GameObject prefab)
    {
        List<PoolableObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<PoolableObject>();
            pools[prefab] = pool;
        }
        return pool;
    }
}
