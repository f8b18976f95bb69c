using UnityEngine;

/// <summary>
/// The home panel of the player's points: every 100 points make a prize (a free spin), and the
/// rest count toward the next one. The alarm shows while a prize is waiting.
/// </summary>
public class UICMS_PointPanelControl : MonoBehaviour {

	public UILabel lblPoints;
	public UILabel lblPrizeCount;
	public GameObject pnlAlarm;

	/// <summary>
	/// Reads the points kept by LanteZoManager (synced from the server's money).
	/// </summary>
	public void processPointAlarm() {
		int prizeCount = LanteZoManager.instance.getPointsPrizeCount();

		lblPoints.text = LanteZoManager.instance.getPointsScore().ToString();
		lblPrizeCount.text = prizeCount.ToString();
		pnlAlarm.SetActive(prizeCount > 0);
	}
}
