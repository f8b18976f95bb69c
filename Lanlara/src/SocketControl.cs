/*
 * Holds an inspector flag for preview mode; Awake performs no work.
 */
using UnityEngine;

public class SocketControl : MonoBehaviour {

	public bool isPreviewMode = false;

	void Awake () {
	
	}
}
