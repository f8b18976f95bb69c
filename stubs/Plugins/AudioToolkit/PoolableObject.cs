// Stand-in for ClockStone Audio Toolkit's PoolableObject: marks a prefab whose instances ObjectPoolController keeps for reuse.
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
    // The prefab this instance was made from, and whether it now waits in that prefab's pool.
    internal GameObject pooledFrom;
    internal bool inPool;
}
