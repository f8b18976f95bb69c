/*
 * Holds the prefabs that OS_PropDummy indexes by its PROP_TYPE value.
 */
using UnityEngine;

public class OS_PropGroup : MonoBehaviour {

	public GameObject[] props;
	public Transform Preview;
	public Transform propDummy;

	public OS_PropGroup() {}
}
