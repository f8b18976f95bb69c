/*
 * Drops a single achievement banner into view, turns on its light effect after 0.6 s, and slides
 * it back up after another 0.6 s.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_AchievementHudSucceeded : MonoBehaviour {
	
	public UILabel lblAchievementTitle;
	public float moveAmount;
	public GameObject fxLight;

	// Use this for initialization
	void Start () {
		fxLight.gameObject.SetActive(false);
		InitPosition();
	}

	void InitPosition(){
		transform.localPosition = Vector3.zero;
		// init position
		transform.localPosition += new Vector3(0f, moveAmount/0.0025f, 0f);
	}

	public void setAchievementText(string txt) {
		// coShow was started by name, so it can be stopped by name here; a new text cancels a
		// running show and replays it from the start position.
		StopCoroutine("coShow");
		InitPosition();
		lblAchievementTitle.text = txt;
		show();
	}

	public void show() {
		StartCoroutine("coShow");
	}
	
	IEnumerator coShow() {
		iTween.MoveBy(gameObject, iTween.Hash(
			"amount", new Vector3(0,-moveAmount,0), "time", 0.3f, "islocal", true, "easetype", "spring"));
		yield return new WaitForSeconds (0.6f);
		fxLight.gameObject.SetActive(true);
		yield return new WaitForSeconds (0.6f);
		iTween.MoveBy(gameObject, iTween.Hash(
			"amount", new Vector3(0,moveAmount,0), "time", 0.3f, "islocal", true, "easetype", "easeOutQuad"));
	}
}
