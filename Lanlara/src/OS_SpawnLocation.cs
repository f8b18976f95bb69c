/*
 * Marks a spawn point as the first or second player's commander slot.
 */
using UnityEngine;

public class OS_SpawnLocation : MonoBehaviour
{
    public enum SPAWN_TYPE
    {
        commander_1p,
        commander_2p,
    }

    public SPAWN_TYPE spawnType;
}
