/*
 * Slides each text object in from offset units to the right, staggered by 0.08 s per item. It then
 * waits duration seconds, slides them out leftward by offset at a 0.04 s stagger, waits 1.5 s and
 * destroys the enclosing UIMCS_Panel. Meanwhile Update drifts this object slowly left.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TypeTextEffect : MonoBehaviour {
	
	public GameObject[] texts;
	public float offset;
	public float duration;
	
	// Use this for initialization
	void Start () {
		this.StartCoroutine(this.doAni());
	}
	
	public void setText(string n){
		
	}
	
	private IEnumerator doAni(){
		for(int i = 0; i < texts.Length; i++){
			// Item 0 starts at once and item 3 after 0.24 s.
			float delay = i * 0.08f;
			Vector3 sPos = texts[i].transform.localPosition + Vector3.right *offset;
			
			// From tweens from sPos back to the current position, so each text enters from the
			// right.
			HOTween.From(texts[i].transform, 0.35f, new TweenParms()
				.Prop("localPosition", sPos)
				.Ease(EaseType.EaseOutQuad)
				.Delay(delay)
			);
			
		}
		
		yield return new WaitForSeconds(duration);
		for(int i = 0; i < texts.Length; i++){
			float delay = i * 0.04f;
			Vector3 toPos = texts[i].transform.localPosition + Vector3.right * -offset;
			
			HOTween.To(texts[i].transform, 0.15f, new TweenParms()
				.Prop("localPosition", toPos)
				.Ease(EaseType.EaseInQuad)
				.Delay(delay)
			);
		}
		
		yield return new WaitForSeconds(1.5f);
		
		// This removes the parent panel's whole GameObject, and this component goes with it.
		GameObject.Destroy(NGUITools.FindInParents<UIMCS_Panel>(this.gameObject).gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// Moves left by 0.1 units per second along the local x axis.
		this.transform.Translate(Vector3.right * 1f * Time.deltaTime * -0.1f, Space.Self);
	}
}
