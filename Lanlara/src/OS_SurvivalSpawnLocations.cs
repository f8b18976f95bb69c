/*
 * Marker component whose active OS_DummyEnemy children serve as survival spawn points.
 */
using UnityEngine;

public class OS_SurvivalSpawnLocations : MonoBehaviour {
}
