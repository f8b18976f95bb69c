/*
 * Spawns one particlePoolable through the object pool at once, and again every 5 seconds.
 */
using UnityEngine;

public class TestScene : MonoBehaviour {
	public GameObject particlePoolable;
	// Use this for initialization
	void Start () {
		InvokeRepeating("test", 0.0f, 5.0f);
	}

	void Update() {
	}

	void test() {
		ObjectPoolController.Instantiate(particlePoolable);
	}
}
