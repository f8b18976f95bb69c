/*
 * At start, times 10,000 reads of transform.position and then 10,000 reads of
 * transform.localPosition, and logs each duration.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class TestTransformSpeed : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Stopwatch sw = new Stopwatch();
		sw.Start();
		for(int i=0; i < 10000; i++){
			Vector3 worldPos = transform.position;
		}
		sw.Stop();
		
		Debug.Log(sw.ElapsedTicks / 10000000.0f);
		
		// Reset clears the first count, so the second log covers only the localPosition loop.
		sw.Reset();
		sw.Start();
		
		for(int i=0; i < 10000; i++){
			Vector3 worldPos = transform.localPosition;
		}
		sw.Stop();
		
		Debug.Log(sw.ElapsedTicks / 10000000.0f);
		
	}
}
