/*
 * Matches when the primary commander's special level is 0, on play counts 4, 14, 24 and so on.
 * Dismissing opens the character property window.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_CommanderSpecialLevelZero : MCSUI_INGAME_COACH
{
  public override bool isMatch()
  {
    int playCount = GameProgressManager.GetInstance() != null && GameProgressManager.GetInstance().User != null && GameProgressManager.GetInstance().User["time_played"] != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) : 0;

    bool specialLv0 = false;
    // A missing primary commander leaves specialLv0 false, so the prompt does not match.
    if (OS_PlayerData.instance.getCommander(OS_PlayerData.instance.primaryCommanderInventoryId) != null)
    {
      specialLv0 = OS_PlayerData.instance.getCommander(OS_PlayerData.instance.primaryCommanderInventoryId).special_level == 0;
    }

    if (specialLv0 && playCount > 0 && playCount % 10 == 4)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    if (KakaoLBManager.instance != null)
    {
      KakaoLBManager.instance.onPlayerPropWindow_chars();
    }
    yield return null;
  }
}
