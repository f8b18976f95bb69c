/*
 * Matches non-guest players with no recent versus opponent on play counts 5, 18, 31 and so on.
 * Dismissing opens PvP when the manager exists.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_1vs1 : MCSUI_INGAME_COACH
{
  public override bool isMatch()
  {

    bool playedScore = OS_PlayerData.instance.playerExtra.recently_played_vs_uid != null
      && OS_PlayerData.instance.playerExtra.recently_played_vs_uid != string.Empty;

    // If there is no user, the count is 0 and the prompt does not match. A missing time_played
    // entry makes int.Parse throw.
    int playCount = GameProgressManager.GetInstance().User != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) :
      0;
    if (!DorroRix.MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin && !playedScore && playCount > 0 && playCount % 13 == 5)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    if (KakaoLBManager.instance != null)
    {
      KakaoLBManager.instance.openPvp();
    }
    yield return null;
  }
}
