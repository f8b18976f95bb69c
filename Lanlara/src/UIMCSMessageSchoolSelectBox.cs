using UnityEngine;
using System.Collections;

/// <summary>
/// Message box where the player joins a school for the school ranking: grade, then province
/// (sido), then district (sigungu), then the school, each picked from a list of buttons. Its
/// result is positive once the server has added the school, negative when cancelled.
/// </summary>
public class UIMCSMessageSchoolSelectBox : UIMCSMessageBox {

	/// <summary>
	/// Grade codes the server knows, shown with the text SCHOOL_GRADE_ + code.
	/// </summary>
	public string[] grades;
	public UIGrid grid;
	public GameObject optionPrefab;
	public UILabel lblSelection;

	private string pickedId;
	private bool picked;
	private bool failed;

	/// <summary>
	/// Hides the plain show() for this box: the picking runs beside the wait for a button.
	/// </summary>
	public new IEnumerator show() {
		StartCoroutine(coSelectSchool());
		yield return StartCoroutine(base.show());
	}

	/// <summary>
	/// Each list comes from the server under "list", each entry with an "id" and a "name". A
	/// failed request cancels the box.
	/// </summary>
	IEnumerator coSelectSchool() {
		lblSelection.text = string.Empty;
		failed = false;

		ArrayList gradeList = new ArrayList();
		foreach (string g in grades) {
			Hashtable option = new Hashtable();
			option["id"] = g;
			option["name"] = TextManager.GetText("SCHOOL_GRADE_" + g);
			gradeList.Add(option);
		}
		yield return StartCoroutine(coPick(gradeList));
		string grade = pickedId;

		yield return StartCoroutine(coRequestList(BRANELORServerUtil.instance.getURL_school_sido(grade)));
		if (failed) yield break;
		string sido = pickedId;

		yield return StartCoroutine(coRequestList(BRANELORServerUtil.instance.getURL_school_sigungu(grade, sido)));
		if (failed) yield break;
		string sigungu = pickedId;

		yield return StartCoroutine(coRequestList(BRANELORServerUtil.instance.getURL_school_info(grade, sido, sigungu)));
		if (failed) yield break;
		string school_id = pickedId;

		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_add_school(grade, school_id));
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		LanteZoTools.setLoading(false);

		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable response = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(response);
			onClickBtnPositive();
		} else {
			onClickBtnNegative();
		}
	}

	/// <summary>
	/// When the list cannot be loaded the box is cancelled and the picking stops.
	/// </summary>
	IEnumerator coRequestList(string url) {
		MCSWWW www = new MCSWWW(url);
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		LanteZoTools.setLoading(false);

		if (www.wwwStatus != MCSWWW.WWW_STATUS.ok) {
			failed = true;
			onClickBtnNegative();
			yield break;
		}

		Hashtable response = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
		yield return StartCoroutine(coPick(response["list"] as ArrayList));
	}

	/// <summary>
	/// Fills the grid with one button per option and waits for a click; the picked name is added
	/// to the selection shown so far, e.g. "Middle > Seoul > Gangnam-gu".
	/// </summary>
	IEnumerator coPick(ArrayList options) {
		// The old buttons leave the grid at once, since Destroy only happens at the end of the
		// frame and the grid is laid out before that.
		for (int i = grid.transform.childCount - 1; i >= 0; --i) {
			Transform child = grid.transform.GetChild(i);
			child.parent = null;
			Destroy(child.gameObject);
		}

		picked = false;
		foreach (Hashtable option in options) {
			string id = option["id"].ToString();
			string name = option["name"].ToString();

			GameObject btn = NGUITools.AddChild(grid.gameObject, optionPrefab);
			btn.GetComponentInChildren<UILabel>().text = name;
			btn.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => {
				pickedId = id;
				picked = true;
				lblSelection.text = lblSelection.text.Length == 0 ? name : lblSelection.text + " > " + name;
			}));
		}
		grid.Reposition();

		while (!picked) {
			yield return null;
		}
	}
}
