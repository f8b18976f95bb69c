/*
 * Shows the current commander's HP, CP, unit count and experience on NGUI widgets, redrawing a
 * widget only when its value changes. While enabled, it subscribes to OS_Commander's static
 * creation and level-up events. Creation stores the commander and its static data, fills face,
 * stars, name and special level, and resets the caches. Update then compares each cached value
 * with the live one every frame.
 */
using UnityEngine;

public class OS_CommanderStatPanel : MonoBehaviour {

	public UISlider hpbar;
	public UISlider cpbar;
	public UISlider lvbar;
	
	public UISprite face;
	
	public UILabel hpLabel;
	public UILabel cpLabel;
	public UILabel expLabel;
	public UILabel unitCountLabel;
	public UILabel lvTitle;
	public UILabel specialLevelLabel;
	
	public UILabel commanderNameLabel;

	public UISprite starLevel;

	public Color deadFaceColor;
	
	OS_DB_Commander db;
	OS_Commander commander;
	
	/// <summary>
	/// NegativeInfinity marks a cache as stale, so the next Update redraws that widget; a live
	/// value always compares unequal to it unless it is itself negative infinity.
	/// </summary>
	float life = float.NegativeInfinity;
	float cp = float.NegativeInfinity;
	float alliesCount = float.NegativeInfinity;
	float exp = float.NegativeInfinity;

	/// <summary>
	/// Set once the FULL UP text is drawn, so it is written only once per commander;
	/// onCommandCreated clears it.
	/// </summary>
	bool fulledUp;

	public OS_CommanderStatPanel() {
	}

	/// <summary>
	/// Subscribing and unsubscribing in pairs keeps a disabled panel from receiving events and from
	/// being subscribed twice when it is re-enabled.
	/// </summary>
	void OnEnable () {
		print ("OnEnable");
		OS_Commander.OnCommanderCreated += onCommandCreated;
		OS_Commander.OnCommanderLevelUp += onCommanderLevelUp;
	}

	void OnDisable () {
		OS_Commander.OnCommanderCreated -= onCommandCreated;
		OS_Commander.OnCommanderLevelUp -= onCommanderLevelUp;
	}

	void onCommandCreated(OS_Commander new_commander) {
		commander = new_commander;
		
		db = new_commander.db;
		
		face.spriteName = db.faceSprite;
		face.color = Color.white;
		// Ordinal plus one, padded to two digits: star_3 has ordinal 2 and gives star_03.
		starLevel.spriteName = string.Format("star_{0:00}", (int)db.star_level + 1);

		commanderNameLabel.text = db.CommanderName;
		specialLevelLabel.text = OS_CommanderDB.instance.getCommanderSpecialLevelReadable(commander.special_level);

		life = float.NegativeInfinity;
		cp = float.NegativeInfinity;
		alliesCount = float.NegativeInfinity;
		exp = float.NegativeInfinity;
		fulledUp = false;
	}

	/// <summary>
	/// Only life and cp are reset, because their labels also show maximums that change with level
	/// while the current values may stay the same.
	/// </summary>
	void onCommanderLevelUp (OS_Commander commander) {
		life = float.NegativeInfinity;
		cp = float.NegativeInfinity;
	}

	void Update() {

		// With no commander, every widget shows placeholders and the face is tinted with
		// deadFaceColor.
		if(commander == null) {
			hpbar.value = 0;
			cpbar.value = 0;
			lvbar.value = 0;
			
			cpLabel.text = "-/-";
			hpLabel.text = "-/-";
			expLabel.text = "-/-";
			unitCountLabel.text = "-/-";
			face.color = deadFaceColor;

		} else {
			if(life != commander.life) {
				// [FFFF00] is an NGUI colour tag. {1:#} prints nothing when the maximum is 0.
				hpLabel.text = string.Format("{0:0}[FFFF00]/{1:#}", commander.life, commander.maxLife);
				hpbar.value = commander.life / commander.maxLife;
				life = commander.life;
			}
			
			if(cp != commander.cp) {
				cpLabel.text = string.Format("{0:0}[FFFF00]/{1:#}", commander.cp, commander.cpMax);
				cpbar.value = commander.cp / commander.cpMax;
				cp = commander.cp;
			}
			
			// Compares and stores the ally count minus one, and displays it clamped at zero.
			if(alliesCount != OS_ForcesController.instance.alliesCount() -1) {
				unitCountLabel.text = string.Format("{0}[FFFF00]/{1:#}", Mathf.Max(0,OS_ForcesController.instance.alliesCount()-1), commander.unitCountMax);
				alliesCount = OS_ForcesController.instance.alliesCount() -1;
			}
			
			if(exp != commander.exp) {
				
				// Below full level, shows exp against next_exp and the fraction through the level.
				// At full level, FULL UP is drawn once and the bar is fixed at 1. The exp cache is
				// updated in both cases, so this block reruns only when exp changes.
				if(!commander.isFullLevelUp()) {
					expLabel.text = string.Format("{0:0}[FFFF00]/{1:#}", commander.exp, commander.next_exp);
					lvbar.value = (commander.exp - commander.start_exp) / (commander.next_exp - commander.start_exp);
					lvTitle.text = string.Format("LV[FFFF00]{0}[-]", commander.commander_level);
				} else {
					if(!fulledUp) {
						expLabel.text = string.Format("FULL UP");
						lvbar.value = 1;
						lvTitle.text = string.Format("LV[FFFF00]{0}[-]", commander.commander_level);
						fulledUp = true;
					}
				}
				exp = commander.exp;
			}
		}
	}

}
