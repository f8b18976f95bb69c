/*
 * Scene singleton holding the commander spawn point and the second commander's spawn point for
 * two-player versus.
 */
using UnityEngine;

public class OS_SpawnLocations : MonoBehaviour
{
    public static OS_SpawnLocations instance;

    public Transform commanderSpawnLocation;

    public Transform vs2PCommanderSpawnLocation;

    void Awake()
    {
        instance = this;
    }

}
