/*
 * Mailbox popup. show plays the open sound and effect, then either fills the inbox scroll panel
 * from RemoteLevelLoadManager's mailbox or shows the empty-state panel and disables Accept All. It
 * then waits until btnPressed becomes true. addCell builds one pooled inbox cell under the grid.
 * While the popup is enabled, logout events reposition the grid.
 */
using UnityEngine;
using System.Collections;

public class MessagePanelController : UIMCSMessageBox {
	public UIGrid grid;
	public GameObject cellPrefab;

	public bool mailboxLoaded;
	public UIMCSScrollPanelInbox scrollPanel;
	public UIButton btnAcceptAll;
	public UIPanel pnlNoRecord;

	public void OnEnable() {
		KakaoManager.OnLogout += onLogout;
	}

	public void OnDisable() {
		KakaoManager.OnLogout -= onLogout;

		base.OnDisable();
	}

	// Use this for initialization
	void Start () {
		base.Start();
	}

	IEnumerator coLoadMailbox() {
		// An empty mailbox skips coFillGrids, so the scroll panel's loading panel is hidden here
		// by hand.
		if(RemoteLevelLoadManager.instance.Mailbox.Count > 0) {
			yield return StartCoroutine(this.scrollPanel.coFillGrids());
			this.pnlNoRecord.gameObject.SetActive(false);
		} else {
			this.btnAcceptAll.isEnabled = false;
			this.pnlNoRecord.gameObject.SetActive(true);
			this.scrollPanel.GetComponent<UIMCSScrollPanelInbox>().loadingPanel.gameObject.SetActive(false);
		}
	}

	public IEnumerator show() {
		fireWinOpen();

		alertSnd();
		doShowEffect();
		
		yield return StartCoroutine(coLoadMailbox());

		// btnPressed is reset after the mailbox loads, so a press made during loading does not end
		// the wait.
		btnPressed = false;
		yield return null;
		while(!btnPressed) yield return null;  // Wait until button pressed.
	}

	public void addCell(Hashtable mail, bool refreshCache) {
			// The cell comes from ObjectPoolController and is parented under the grid. Its local
			// transform is then reset to the grid origin with unit scale before load fills it.
			Cell_Inbox cell = ObjectPoolController.Instantiate(cellPrefab).GetComponent<Cell_Inbox>();
			BRANELORSysUtil.makeChild(cell.gameObject, this.grid.gameObject);

			cell.gameObject.transform.localPosition = Vector3.zero;
			cell.gameObject.transform.localRotation = Quaternion.identity;
			cell.gameObject.transform.localScale = new Vector3(1f,1f,1f);
			cell.load(mail, refreshCache);
	}

	public void loadInit() {
	}

	public void refresh() {
		this.grid.Reposition();
	}

	public void onLogout() {
		grid.Reposition();
	}

	IEnumerator showTicketSendPopup() {
		TicketSendPanelController box = BRANELORSysUtil.createUI<TicketSendPanelController>("panel ticket send popup");
		yield return StartCoroutine(box.show());
		box.close();
	}
}
