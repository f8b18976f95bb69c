/*
 * When ticket presents are off for this OS or the version isn't live, hides the checkbox and
 * shifts planeChar 53 units right.
 */
using UnityEngine;

public class TicketSendBtnEnableControl : MonoBehaviour {
	public UICheckbox cb;
	public GameObject planeChar;
	// Use this for initialization
	void Start () {
		if(GameProgressManager.GetInstance().enable_ticket_present[BRANELORSysUtil.getOS()].ToString().Equals("0") || !GameProgressManager.GetInstance().isLivedVersion()) {
			cb.gameObject.SetActive(false);
			planeChar.transform.localPosition += Vector3.right * 53;
		}
	}

}
