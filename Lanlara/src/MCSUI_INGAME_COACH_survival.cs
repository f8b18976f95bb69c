/*
 * Matches when the survival preference is unset, on play counts 3, 8, 13 and so on. Dismissing
 * sets that preference first, which stops later matches, then opens survival mode when the manager
 * exists.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_survival : MCSUI_INGAME_COACH
{
  public override bool isMatch()
  {
    bool playedScore = OS_PlayerData.instance.playerExtra.recently_played_vs_uid != null
      && OS_PlayerData.instance.playerExtra.recently_played_vs_uid != string.Empty;

    int playCount = GameProgressManager.GetInstance().User != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) :
      0;
    bool playerOption = OS_PlayerCoachManager.instance.getUserpref("SURVIVAL_PLAYED");
    if (!playerOption && playCount > 0 && playCount % 5 == 3)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    OS_PlayerCoachManager.instance.setUserpref("SURVIVAL_PLAYED", true);


    if (KakaoLBManager.instance != null)
    {
      KakaoLBManager.instance.openSurvival();
    }
    yield return null;
  }
}
