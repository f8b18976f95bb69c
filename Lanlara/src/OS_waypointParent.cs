/*
 * Owns a path of child OS_waypoint markers and a list of allied spawn points. Every half second it
 * destroys itself once its running follower is gone or inactive. For commander or boss paths, it
 * also pulls off-screen points forward onto the next point. getAlliedSpawnLocation picks an
 * off-camera spawn point behind the one nearest the commander.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS_waypointParent : MonoBehaviour {

	public Transform follower;
	public bool isSetup = false;
	public bool isCommanderWayPoint = false;
	public bool isEnemyBossPath = false;
	public bool doNotDestroyInvisiblePoint = false;

	bool isRun = false;

	float checkTimer = 0f;

	public List<Vector3> alliedSpawnPoints;

	OS_waypoint[] waypoints;

	// Use this for initialization
	void Start () {
		isRun = false;

		waypoints = GetComponentsInChildren<OS_waypoint> ();
		InvokeRepeating ("waypointUpdate", 0, 0.5f);
		// In survival mode, commander paths keep hidden points in place.
		if (isCommanderWayPoint && OS_GameUtil.isSurvival ()) {
			doNotDestroyInvisiblePoint = true;
		}
	}

	void waypointUpdate() {
		// The self-destroy check only applies after run has set a follower.
		if (isRun) {
			if (follower == null || !follower.gameObject.activeInHierarchy) {
				Destroy (gameObject);
			}
		}			
		if (!doNotDestroyInvisiblePoint) {
			//if follower is hidden, path must be rearranged!!			
			if (isEnemyBossPath || isCommanderWayPoint ) {
				// Points are moved in ascending order, and the last two never move. If points 0
				// and 1 are both hidden, point 0 takes point 1's old spot before point 1 moves to
				// point 2.
				for (int i = 0; i < waypoints.Length - 2; i++) {
					if (!OS_GameCameraController.instance.isVisible (waypoints [i].transform.position)) {
						waypoints [i].transform.position = waypoints [i + 1].transform.position;
					}
				}
			}
		}
	}

	public void run (OS_Follower f) {
		follower = f.transform;
		isRun = true;
	}

	public void OnDrawGizmosSelected() {
		Gizmos.color = new Color (1f, 0f, 0f, 1f);
		for (int i = 0; i < alliedSpawnPoints.Count; i++) {			
			Gizmos.DrawCube (alliedSpawnPoints[i], Vector3.one*0.5f);
		}
	}

	public Vector3 getAlliedSpawnLocation(Vector3 commanderLocation) {
		int nearestIndex = 0;
		float minDist = float.PositiveInfinity;
		for (int i = 0; i < alliedSpawnPoints.Count; i++) {
			float d = Vector3.SqrMagnitude (alliedSpawnPoints [i] - commanderLocation);
			if (d < minDist) {
				minDist = d;
				nearestIndex = i;
			}
		}
		int minimumIndex = Mathf.Max (0, nearestIndex - 2);
		// Searches from two entries before the nearest point back to index 0 and returns the first
		// one the camera can't see; for example, nearest 5 checks 3, 2, 1 and 0. If all of these
		// are visible, or the nearest index is below 2, index 0 is returned.
		for (int i = nearestIndex - 2; i >= 0; i--) {
			if (!OS_GameCameraController.instance.isVisible (alliedSpawnPoints [i])) {
				return alliedSpawnPoints [i];
			}
		}
		return alliedSpawnPoints [0];
	}
}
