/*
 * Runs its own check half a second after Start. It matches non-guest players whose friend-help
 * preference is unset, on play counts 2, 7, 12 and so on. Dismissing sets that preference, which
 * stops later matches, and then spawns a friend through the parent panel.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_FriendHelp : MCSUI_INGAME_COACH
{

  IEnumerator Start()
  {
    yield return new WaitForSeconds(0.5f);
    yield return StartCoroutine(doCoach());
  }

  public override bool isMatch()
  {
    bool playedScore = OS_PlayerData.instance.playerExtra.recently_played_vs_uid != null
      && OS_PlayerData.instance.playerExtra.recently_played_vs_uid != string.Empty;

    int playCount = GameProgressManager.GetInstance().User != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) :
      0;
    bool playerOption = OS_PlayerCoachManager.instance.getUserpref("FIREND_HELP");
    if (!DorroRix.MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin && !playerOption && playCount > 0 && playCount % 5 == 2)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    OS_PlayerCoachManager.instance.setUserpref("FIREND_HELP", true);
    GetComponentInParent<OS_UI_PanelFriendHelp>().onClickSpawnFriend();
    yield return null;
  }
}
