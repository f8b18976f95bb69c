/*
 * Never matches. Its dismiss action opens the invite menu strip and records the invite-for-reward
 * preference.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_OneCommanderOnly : MCSUI_INGAME_COACH
{

  public override bool isMatch()
  {
    return false;
  }

  public override IEnumerator onDismiss()
  {
    KakaoLBManager.instance.onMenuStripInvite();
    OS_PlayerCoachManager.instance.setUserpref("INVITE_FRIEND_FOR_REWARD", true);
    yield return null;
  }
}
