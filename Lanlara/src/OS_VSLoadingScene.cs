using UnityEngine;
using System.Collections;

/// <summary>
/// The versus cut-in played before a versus battle loads; it closes the loading panels itself and
/// holds them for duration seconds.
/// </summary>
public class OS_VSLoadingScene : MonoBehaviour {
	public float duration;

	public IEnumerator coLoad() {
		GetComponentInParent<SceneLoadingEffector>().cutin();
		yield return new WaitForSeconds(duration);
	}
}
