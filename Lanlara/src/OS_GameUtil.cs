using UnityEngine;
using System.Collections;

/// <summary>
/// Static helpers of the battle and menus: the game mode, the tutorial, unit levels, upgrade
/// category names and money types.
/// </summary>
public static class OS_GameUtil
{
	/// <summary>
	/// Same PlayerPrefs key that OS_TutorialController sets to 1 when the tutorial starts.
	/// </summary>
	const string kTutorialPlayed = "OS_TUTORIAL_PLAYED";

	public static GameProgressManager.PRICE_TYPE ToPriceType(string moneyType)
	{
		return BRANELORSysUtil.ToPriceType(moneyType);
	}

	/// <summary>
	/// The mean of the five stat levels, e.g. levels 1, 2, 3, 4 and 5 give 3.
	/// </summary>
	public static float getOverallLevel(OS_UnitLevel level)
	{
		return (level.aAttackPowerLevel + level.aMovingSpeedLevel + level.aDeffenseLevel
			+ level.aAttackRangeLevel + level.aFireSpeedLevel) / 5f;
	}

	/// <summary>
	/// The text UPGRADE_CATEGORY_&lt;category&gt;_&lt;unit_id&gt; when the unit names the
	/// category its own way, UPGRADE_CATEGORY_&lt;category&gt; otherwise.
	/// </summary>
	public static string getUpgradeCategoryName(string unit_id, string category)
	{
		string unitKey = "UPGRADE_CATEGORY_" + category + "_" + unit_id;
		string text = TextManager.GetText(unitKey);
		if (text.Equals(unitKey))
			return TextManager.GetText("UPGRADE_CATEGORY_" + category);
		return text;
	}

	public static bool hasCommander()
	{
		return OS_PlayerData.instance.inventoryCommanders != null && OS_PlayerData.instance.inventoryCommanders.Length > 0;
	}

	public static bool isRun()
	{
		return OS_TeamManager.instance.shouldStartRunMode();
	}

	public static bool isSurvival()
	{
		return OS_TeamManager.instance.shouldStartSurvivalMode();
	}

	/// <summary>
	/// The tutorial runs while its controller exists, i.e. in the tutorial scene.
	/// </summary>
	public static bool isTutorial()
	{
		return OS_TutorialController.instance != null;
	}

	/// <summary>
	/// Makes the next launch start with the tutorial again.
	/// </summary>
	public static void setShouldStartTutorial()
	{
		PlayerPrefs.SetInt(kTutorialPlayed, 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True until the tutorial has been played once (or again after setShouldStartTutorial).
	/// </summary>
	public static bool shouldStartTutorial()
	{
		return PlayerPrefs.GetInt(kTutorialPlayed, 0) == 0;
	}
}
