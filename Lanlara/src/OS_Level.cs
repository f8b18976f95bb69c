using UnityEngine;

/// <summary>
/// The root of a stage's level scene, loaded beside the battle scene: the commander's waypoint
/// path and the values that rate a clear.
/// </summary>
public class OS_Level : DorroRix.MonoSingletonBase<OS_Level> {
	public OS_waypointParent aiCommanderWayPoint;
	/// <summary>
	/// Ascending miss limits for 3, 2 and 1 stars, e.g. {0, 2, 5}.
	/// </summary>
	public int[] allowedMissCount;
	/// <summary>
	/// Seconds a good clear takes.
	/// </summary>
	public float estimatedPlaytime;
	/// <summary>
	/// Enemies placed in the level.
	/// </summary>
	public int info_enemy_count;
}
