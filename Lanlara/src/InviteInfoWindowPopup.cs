using UnityEngine;

/// <summary>
/// Info window that opens with the invite panel, at most once a day.
/// </summary>
public class InviteInfoWindowPopup : MonoBehaviour {
	static string kDF_LAST_OPEN_DATE = "DF_INVITE_INFO_WINDOW_DATE";

	/// <summary>
	/// True the first time it is asked on a day; the day is saved then, so later asks that day
	/// give false.
	/// </summary>
	public static bool needInviteInfoWindowOpen() {
		string today = BRANELORSysUtil.todayStr();
		if (PlayerPrefs.GetString(kDF_LAST_OPEN_DATE, string.Empty).Equals(today)) {
			return false;
		}
		PlayerPrefs.SetString(kDF_LAST_OPEN_DATE, today);
		PlayerPrefs.Save();
		return true;
	}
}
