/*
 * Shows a commander's special-level upgrade while it is running: a countdown and progress bar
 * updated every frame, plus three stat sliders and a price button for the level being reached. The
 * commander always comes from the nearest parent OS_UI_CommanderSelectedInfoPanel, which Start,
 * doUpdatePanel and Update each look up again, so the panel follows whatever commander that parent
 * currently holds. doUpdatePanel refreshes the slider and price parts; it runs when invalidate is
 * called or when the upgrade-finished event fires while this object is enabled. Update measures
 * the time left against OSTimeManager's UTC clock and hides the timer widgets once it reaches
 * zero.
 */
using UnityEngine;
using System.Text;

public class OS_UI_CommanderUpgradeInProgress : MonoBehaviour, IUpgradeContentsPanel {
	public UILabel		uiRemaining;
	public UISlider		progressUpgrade;
	public UILabel		lblTargetLevel;
	
	private OS_UI_CommanderSelectedInfoPanel detail;
	
	public OS_UI_UpgradeSlider slider_attackPower;
	public OS_UI_UpgradeSlider slider_unitCount;
	public OS_UI_UpgradeSlider slider_spAbility;
	
	public UIMCS_PlayerPropPriceBtn priceBtn;
	
	/// <summary>
	/// valid_after is the upgrade's completion time, decoded from the commander's binary DateTime
	/// value; diff is the time left until then; t is one builder reused for the countdown text on
	/// every frame.
	/// </summary>
	private System.DateTime valid_after;
	private System.TimeSpan diff;
	private System.Text.StringBuilder t;
	
	/// <summary>
	/// Localized unit words loaded in Start; Update appends only tDay, after the day count.
	/// </summary>
	private string tDay	= string.Empty;
	private string tHour= string.Empty;
	private string tMin	= string.Empty;
	private string tSec	= string.Empty;

	void OnEnable() {
		// The handler is attached only while enabled, and OnDisable removes it, so a hidden panel
		// is not refreshed by finished upgrades.
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished 		+= HandleOnCommanderSLUpgradeFinished;
	}

	void OnDisable() {
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished		-= HandleOnCommanderSLUpgradeFinished;
	}


	void HandleOnCommanderSLUpgradeFinished (string arg1, float arg2)
	{
		print("HandleOnCommanderSLUpgradeFinished");
		doUpdatePanel();
	}
	
	
	public void invalidate() {
		doUpdatePanel();
	}
		
	// Use this for initialization
	void Start () {
		detail = NGUITools.FindInParents<OS_UI_CommanderSelectedInfoPanel> (gameObject);

		valid_after = System.DateTime.FromBinary(detail.pd_commander.valid_after);
		print ("valid_after:" + valid_after.ToString());
		
		tDay = TextManager.GetText("T__DAYS");
		tHour= TextManager.GetText("T__HOURS");
		tMin = TextManager.GetText("T__MINUTES");
		tSec = TextManager.GetText("T__SECONDS");
		
		// Start must run before the first Update, because Update clears and fills t.
		t	= new StringBuilder();

	}
	
	void doUpdatePanel() {
		detail = NGUITools.FindInParents<OS_UI_CommanderSelectedInfoPanel> (gameObject);
		// Shows the next level, e.g. effective level 3 gives "+4"; once the level is full it shows
		// the current level with " MAX", e.g. "+10 MAX".
		lblTargetLevel.text = string.Format("+{0}",
			OS_CommanderDB.instance.isSpecialLevelFullUp(detail.pd_commander) == true ? 
				                          detail.pd_commander.SpecialLevelEffective.ToString()+" MAX" : 
				                          (detail.pd_commander.SpecialLevelEffective + 1f).ToString());

		
		// Each slider gets three values: current level, next level capped at special_level_max,
		// and max level; at max the first two are equal.
		slider_attackPower.setValue(OS_CommanderDB.instance.getCommanderAttackPower(detail.pd_commander, (int)detail.pd_commander.SpecialLevelEffective),
		                            OS_CommanderDB.instance.getCommanderAttackPower(detail.pd_commander, (int)Mathf.Min(detail.pd_commander.SpecialLevelEffective + 1, detail.pd_commander.db.special_level_max)),
		                            OS_CommanderDB.instance.getCommanderAttackPower(detail.pd_commander, detail.pd_commander.db.special_level_max));
		
		slider_unitCount.setValue(OS_CommanderDB.instance.getCommanderUnitCount(detail.pd_commander, (int)detail.pd_commander.SpecialLevelEffective),
		                          OS_CommanderDB.instance.getCommanderUnitCount(detail.pd_commander, (int)Mathf.Min(detail.pd_commander.SpecialLevelEffective + 1, detail.pd_commander.db.special_level_max)),
		                          OS_CommanderDB.instance.getCommanderUnitCount(detail.pd_commander, detail.pd_commander.db.special_level_max));
		
		slider_spAbility.setValue(OS_CommanderDB.instance.getCommanderSpecialSkillVal(detail.pd_commander, (int)detail.pd_commander.SpecialLevelEffective),
		                          OS_CommanderDB.instance.getCommanderSpecialSkillVal(detail.pd_commander, (int)Mathf.Min(detail.pd_commander.SpecialLevelEffective + 1, detail.pd_commander.db.special_level_max)),
		                          OS_CommanderDB.instance.getCommanderSpecialSkillVal(detail.pd_commander, detail.pd_commander.db.special_level_max));

		// The price is looked up for current level + 1 with no cap, unlike the slider values.
		OS_PR_Price price	= OS_Products.instance.getCommanderSLUpgradePrice(detail.pd_commander.commander_id, (int)detail.pd_commander.SpecialLevelEffective + 1);
		priceBtn.setPrice(price.complete_money_type, price.complete_price);		

	}
	
	// Update is called once per frame
	void Update () {
		detail = NGUITools.FindInParents<OS_UI_CommanderSelectedInfoPanel> (gameObject);
		
		valid_after = System.DateTime.FromBinary(detail.pd_commander.valid_after);
		diff		= valid_after.Subtract(OSTimeManager.instance.UTCNow);
		
		if (diff.TotalSeconds > 0) {
			if (!uiRemaining.gameObject.activeSelf) uiRemaining.gameObject.SetActive(true);
			if (!progressUpgrade.gameObject.activeSelf)	progressUpgrade.gameObject.SetActive(true);
			
			// Setting Length to 0 empties the builder without allocating a new one each frame.
			t.Length	= 0;
			
			// Pieces use NGUI color tags; e.g. 1 day 2 h 5 m 9 s gives "1<days> 02:05:09" in
			// yellow digits; the hour part is left out when hours are zero, so 0 d 0 h 5 m 9 s
			// gives "05:09".
			if (diff.Days	> 0) {
				t.AppendFormat("[FFFF00]{0}[-]{1} ", diff.Days, tDay);
			}
			
			if (diff.Hours	> 0) {
				t.AppendFormat("[FFFF00]{0:00}[-]:", diff.Hours);
			}
			
			t.AppendFormat("[FFFF00]{0:00}[-]:[FFFF00]{1:00}[-]", diff.Minutes, diff.Seconds);
			
			uiRemaining.text		= t.ToString();
			// Fraction done, with duration in the same seconds as diff.TotalSeconds: duration 600
			// with 150 s left gives (600 - 150) / 600 = 0.75.
			progressUpgrade.value = (detail.pd_commander.duration - Mathf.Max(0, (float)diff.TotalSeconds)) / detail.pd_commander.duration;
			
		} else {
			// When the completion time has passed, both widgets are hidden; SetActive is called
			// only when the state actually changes.
			if (uiRemaining.gameObject.activeSelf) uiRemaining.gameObject.SetActive(false);
			if (progressUpgrade.gameObject.activeSelf)	progressUpgrade.gameObject.SetActive(false);
		}
	}
}
