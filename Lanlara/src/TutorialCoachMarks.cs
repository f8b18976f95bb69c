/*
 * Publishes the most recently awakened instance through a static field and shows at most one coach
 * mark panel at a time, picked by index.
 */
using UnityEngine;
using Holoville.HOTween;

public class TutorialCoachMarks : MonoBehaviour {
	
	public static TutorialCoachMarks instance;
	public UIPanel[] coachMarks;
	
	private void Awake() {
		TutorialCoachMarks.instance = this;
	}
	
	/// <summary>
	/// Every panel is hidden first, so an index outside the coachMarks array throws only after all
	/// marks are already off.
	/// </summary>
	public void showCoachMark(int markIndex){
		this.hideCoachMark();
		UIPanel coachMark = coachMarks[markIndex];
		coachMark.gameObject.SetActive(true);
	}
	
	public void hideCoachMark(){
		foreach (UIPanel coachMark in this.coachMarks) {
			coachMark.gameObject.SetActive(false);
		}
	}
	
}
