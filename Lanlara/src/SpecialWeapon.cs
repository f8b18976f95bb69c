/*
 * Spawns copies of fxBomb at this object's height and depth, shifted sideways, until createdMaxNum
 * have been made.
 */
using UnityEngine;

public class SpecialWeapon : MonoBehaviour {
	public GameObject fxBomb;

	public float intervalBase;
	public float intervalRnd;
	
	float lastGen = 0;

	public int createdMaxNum;
	int createdNum = 0;
	// Use this for initialization
	void Start () {
		createdNum = 0;
		lastGen = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// The random extra delay is drawn again every frame, so each spawn's gap falls between
		// intervalBase and intervalBase plus intervalRnd. The integer Random.Range gives a
		// sideways offset from -40 to 39.
		if ((createdNum < createdMaxNum) && Time.time > (lastGen + intervalBase + Random.Range(0.0f, intervalRnd))) {
			Object.Instantiate(fxBomb, new Vector3(transform.position.x + Random.Range(-40, 40), transform.position.y, transform.position.z), Quaternion.identity);
			lastGen = Time.time;
			createdNum ++;
		}
	}
}
