/*
 * Shows the ticket count on a label on Start, when onContentsUpdated is called, and whenever
 * UIMCS_TicketLabel raises OnTicketCountUpdated while this component is enabled.
 */
using UnityEngine;

public class UIMCS_TickLabelStartButton : MonoBehaviour {
	
	public UILabel lblTicketTotalcount;
	
	/// <summary>
	/// The matching unsubscribe in OnDisable keeps the static event from calling a disabled or
	/// destroyed component.
	/// </summary>
	private void OnEnable() {
		UIMCS_TicketLabel.OnTicketCountUpdated += HandleOnTicketCountUpdated;
	}
	
	private void OnDisable() {
		UIMCS_TicketLabel.OnTicketCountUpdated -= HandleOnTicketCountUpdated;
	}
	
	void HandleOnTicketCountUpdated ()
	{
		onContentsUpdated();
	}
	
	// Use this for initialization
	void Start () {
		updateTicketCount();
	}
	
	public void onContentsUpdated() {
		updateTicketCount();
	}
	
	private void updateTicketCount(){
		// The "{0}" format prints the bare number, so a count of 5 shows as "5".
		this.lblTicketTotalcount.text = string.Format("{0}", GameProgressManager.GetInstance().TicketCount);
	}
}
