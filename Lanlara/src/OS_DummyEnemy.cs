using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Placeholder put in a level: enemies spawned at it take its position, rotation and unitLevel;
/// soldiers lists the enemy kinds it stands for.
/// </summary>
public class OS_DummyEnemy : MonoBehaviour {

    public List<OS_LifeMover.ENEMY_UNIT_TYPE> soldiers;
    public OS_UnitLevel unitLevel;
}
