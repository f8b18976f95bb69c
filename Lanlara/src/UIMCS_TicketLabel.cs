/*
 * Shows the ticket count and the countdown to the next ticket by polling the progress manager
 * every frame. When the countdown has ended and a ticket can be charged, Update asks the manager
 * to grant it, refreshes the labels and raises the static OnTicketCountUpdated event.
 */
using UnityEngine;

public class UIMCS_TicketLabel : MonoBehaviour {

    public UILabel lblTicketCount;
    public UILabel lblTicketExtraCount;
    public UILabel lblTicketNextTime;
    public bool useMaxWhenFull = false;
    public static event System.Action OnTicketCountUpdated;

    void Start() {
        updateTicketLabel();
    }

    public void onContentsUpdated() {
        updateTicketLabel();
    }

    public void updateTicketLabel() {
        // Tickets above the cap are split off into the extra label: 7 tickets with a cap of 5 show
        // "5" and "+2". At or below the cap, the extra label is blank.
        int showValue = Mathf.Min(GameProgressManager.GetInstance().TicketCount, AppConfig.kTicketMax);
        lblTicketCount.text = showValue.ToString();

        int extraValue = GameProgressManager.GetInstance().TicketCount - showValue;
        if (extraValue > 0) {
            lblTicketExtraCount.text = "+" +  extraValue.ToString();
        } else {
            lblTicketExtraCount.text = string.Empty;
        }

    }

    void Update() {
        if (GameProgressManager.GetInstance().needUpdateNewTicketChageRemaingTime()) {
            System.DateTime now = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;

            // 현재 충전되고 있는 사용자
            double _s = (GameProgressManager.GetInstance().NewTicketNextTime - now).TotalSeconds;
            // TimeSpan.Minutes and Seconds are components, not totals, so a remainder of 1 h 2 m 5
            // s is shown as "2:05".
            double remainM = (GameProgressManager.GetInstance().NewTicketNextTime - now).Minutes;
            int remainS = (GameProgressManager.GetInstance().NewTicketNextTime - now).Seconds;

            lblTicketNextTime.text = remainM.ToString("0") + ":" + remainS.ToString("00");
        } else if (!GameProgressManager.GetInstance().needUpdateNewTicketChageRemaingTime() && GameProgressManager.GetInstance().isTicketChargable()) {
            GameProgressManager.GetInstance().onNeedChargeNewTicket();
            updateTicketLabel();

            if (OnTicketCountUpdated != null) {
                OnTicketCountUpdated();
            }

        } else {
            if (useMaxWhenFull) {
                lblTicketNextTime.text = "MAX";
            } else {
                // The full interval in seconds is printed as minutes:seconds; for example, 300
                // becomes "5:00".
                lblTicketNextTime.text = Mathf.Floor(GameProgressManager.GetInstance().NewTicketInterval * 1f / 60f).ToString("0") + ":" +  (GameProgressManager.GetInstance().NewTicketInterval % 60).ToString("00");
            }
        }
    }
}
