/*
 * Matches when the auto-battle instruction preference is unset, on play counts 1, 11, 21 and so
 * on. Dismissing switches on the child toggle.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_AutoBattle : MCSUI_INGAME_COACH
{
  public override bool isMatch()
  {
    // Each link is checked for null, and any missing one gives a count of 0.
    int playCount = GameProgressManager.GetInstance() != null && GameProgressManager.GetInstance().User != null && GameProgressManager.GetInstance().User["time_played"] != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) : 0;

    bool playerOption = OS_PlayerCoachManager.instance.getUserpref("AUTO_BATTLE_INSTRUCTION");
    if (!playerOption && playCount > 0 && playCount % 10 == 1)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    GetComponentInChildren<UIToggle>().Set(true);
    yield return null;
  }
}
