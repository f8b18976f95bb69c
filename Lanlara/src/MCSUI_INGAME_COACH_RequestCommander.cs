/*
 * Matches when the request-commander preference is unset, on play counts 2, 12, 22 and so on.
 * Dismissing toggles the parent invite request panel.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_RequestCommander : MCSUI_INGAME_COACH
{

  public override bool isMatch()
  {
    // Only the manager and the user are null-checked, so a missing time_played entry makes
    // int.Parse throw.
    int playCount = GameProgressManager.GetInstance() != null && GameProgressManager.GetInstance().User != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) : 0;

    bool playerOption = OS_PlayerCoachManager.instance.getUserpref("REQUEST_COMMANDER_INSTRUCTION");
    if (!playerOption && playCount > 0 && playCount % 10 == 2)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    GetComponentInParent<OS_UI_InviteRequestPanel>().toggle();
    yield return null;
  }
}
