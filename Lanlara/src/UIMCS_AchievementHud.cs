/*
 * Slides a row of panels down into view one after another, holds them for a second, then slides
 * them back up. Start first lifts every panel out of view.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_AchievementHud : MonoBehaviour {
	
	public UIPanel[] panels;
	public float moveAmount;

	// Use this for initialization
	void Start () {
		// init position
		foreach(var p in panels) {
			// The starting lift is moveAmount / 0.0025, which is 400 times moveAmount; with
			// moveAmount 0.1 that is 40 units up.
			p.transform.localPosition += new Vector3(0f, moveAmount/0.0025f, 0f);
		}
	}

	public void show() {
		StartCoroutine(coShow());
	}

	IEnumerator coShow() {
		// Panels come in from the last to the first and leave from the first to the last, 0.1 s
		// apart.
		for(int i = panels.Length-1; i >=0; --i) {
			var go = panels[i].gameObject;
			iTween.MoveBy(go, iTween.Hash(
				"amount", new Vector3(0,-moveAmount,0), "time", 0.3f, "islocal", true, "easetype", "spring"));
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (1f);
		for(int i = 0; i < panels.Length; ++i) {
			var go = panels[i].gameObject;
			iTween.MoveBy(go, iTween.Hash(
				"amount", new Vector3(0,moveAmount,0), "time", 0.3f, "islocal", true, "easetype", "easeOutQuad"));
			yield return new WaitForSeconds (0.1f);
		}
	}
}
