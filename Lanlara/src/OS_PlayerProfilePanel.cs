/*
 * NGUI panel showing a player's name and profile image, plus a level label and progress bar. The
 * level part is hidden in Awake and appears only once setLevel is called.
 */
using UnityEngine;

public class OS_PlayerProfilePanel : MonoBehaviour {
	public UILabel lblName;
	public KKProfileImgLoader imgProfile;
	public UISlider levelBar;
	public UILabel lblLevel;
	public UILabel lblLevelPercentVal;
	public UIPanel pnlProfile;
	public UIPanel pnlLevel;

	// Use this for initialization
	void Awake() {
		pnlLevel.gameObject.SetActive(false);
	}
	
	void Start () {
	}

	public void setProfile(string uid, string name, string profile_url) {
		pnlProfile.gameObject.SetActive(true);
		lblName.text = name;
		imgProfile.load(uid, profile_url, true);
	}

	public void setLevel(int level, float percentVal) {
		pnlLevel.gameObject.SetActive(true);
		lblLevel.text = level.ToString("0");
		levelBar.value = percentVal;
		// percentVal is a fraction from 0 to 1: 0.456 fills the bar to 0.456 and the label shows
		// 45%.
		lblLevelPercentVal.text = string.Format("{0:0}%", Mathf.Floor(percentVal * 100));

	}
	

}
