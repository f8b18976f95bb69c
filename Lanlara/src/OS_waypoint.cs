/*
 * Marker component that OS_waypointParent collects from its children as path points.
 */
using UnityEngine;

public class OS_waypoint : MonoBehaviour {
}
