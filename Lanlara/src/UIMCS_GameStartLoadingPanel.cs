/*
 * Shows a ticket animation at game start, spends a ticket, then asks LanteZoManager to start the
 * game. Start moves the panel under the first child of the NGUI main camera and raises its depth.
 * doTicketAnimation fades and moves the ticket, and iTween's completion callback runs
 * onTicketDidMove.
 */
using UnityEngine;
using System.Collections;

public class UIMCS_GameStartLoadingPanel : MonoBehaviour
{
    public UIPanel pnlTicketAnimation;
    public string sfx_pop;

    void Start()
    {
        Transform root = UICamera.mainCamera.transform.GetChild(0);
        print("root" + root);
        transform.parent = root;
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        // Adds 1000 to this object's panel depths, then normalizes every panel under root so this
        // one keeps the highest order.
        NGUITools.AdjustDepth(gameObject, 1000);
        NGUITools.NormalizePanelDepths(root.gameObject);

        doTicketAnimation();
    }

    void doTicketAnimation()
    {
        print("doTicketAnimation");
        AudioController.Play(sfx_pop);

        pnlTicketAnimation.alpha = 0;
        // Both tweens ignore time scale and onTicketDidMove waits in real time, so the sequence
        // still runs when the time scale is zero.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "OnMoveTicketFadeInUpdate", "ignoretimescale", true));
        iTween.MoveBy(pnlTicketAnimation.gameObject, iTween.Hash("y", 0.2, "time", 0.5, "easetype", "spring", "oncomplete", "onTicketDidMove", "oncompletetarget", gameObject, "ignoretimescale", true));
    }

    void OnMoveTicketFadeInUpdate(float amount)
    {
        if (pnlTicketAnimation != null)
        {
            pnlTicketAnimation.alpha = amount;
        }
    }

    IEnumerator onTicketDidMove()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        AudioController.Play("fx_game_item_appear_01");

        pnlTicketAnimation.GetComponent<PanelEffect>().pop();
        
        // The ticket is consumed after the pop and half a second before the start request.
        GameProgressManager.GetInstance().consumeTicket();
        
        yield return new WaitForSecondsRealtime(0.5f);

        LanteZoManager.instance.onNeedStartGame();
    }
}
