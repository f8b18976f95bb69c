/*
 * Matches players who own exactly one unit type with fewer than seven units in total and no
 * upgrades, on play counts 3, 13, 23 and so on. Dismissing opens the unit property window.
 */
using UnityEngine;
using System.Collections;

public class MCSUI_INGAME_COACH_UnitCntTooSmall : MCSUI_INGAME_COACH
{
  public override bool isMatch()
  {
    int playCount = GameProgressManager.GetInstance().User != null ?
      int.Parse(GameProgressManager.GetInstance().User["time_played"] as string) :
      0;

    int typeCount = OS_PlayerData.instance.inventoryUnits.Length;

    int unitCount = 0;
    bool hasLevel = false;
    foreach(OS_PD_UnitLevel ul in OS_PlayerData.instance.inventoryUnits)
    {
      unitCount += (int)ul.unit_count;
      // Any single nonzero stat level among the five counts as an upgrade. For example, one type
      // of 6 units, all at level 0, on play count 13 matches.
      if(ul.unit_level.aAttackPowerLevel != 0 ||
         ul.unit_level.aAttackRangeLevel != 0 ||
         ul.unit_level.aDeffenseLevel != 0 ||
         ul.unit_level.aFireSpeedLevel != 0 ||
         ul.unit_level.aMovingSpeedLevel != 0)
      {
        hasLevel = true;
      }
    }

    if (!hasLevel && unitCount < 7 && typeCount == 1 && playCount > 0 && playCount % 10 == 3)
    {
      return true;
    }
    return false;
  }

  public override IEnumerator onDismiss()
  {
    if (KakaoLBManager.instance != null)
    {
      KakaoLBManager.instance.onPlayerPropWindow_units();
    }
    yield return null;
  }
}
