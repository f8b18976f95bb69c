/*
 * Matches when this object's spawn button holds a locked unit and the preference is unset, on play
 * counts 3, 13, 23 and so on. Dismissing sets the preference, which stops later matches.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_LockedUnit : MCSUI_INGAME_COACH
{

  public override bool isMatch()
  {
    int playCount = GameProgressManager.GetInstance() != null && GameProgressManager.GetInstance().User != null && GameProgressManager.GetInstance().User["time_played"] != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) : 0;
    // Requires an OS_SpawnButton on the same object, because isMatch calls it without a null
    // check.
    OS_SpawnButton btn = GetComponent<OS_SpawnButton>();


    bool playerOption = OS_PlayerCoachManager.instance.getUserpref("UNIT_LOCKED_INSTRUCTION");
    if (!playerOption && !btn.isUnitUnLocked() && playCount > 0 && playCount % 10 == 3)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    OS_PlayerCoachManager.instance.setUserpref("UNIT_LOCKED_INSTRUCTION", true);
    yield return null;
  }
}
