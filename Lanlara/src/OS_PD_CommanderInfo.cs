/*
 * Commander data whose special-level upgrade runs on a timer. Setting valid_after decodes the end
 * time and starts the timer. Update, called repeatedly by its owner, stops the timer and raises
 * OnCommanderSLUpgradeFinished once that end time passes. While the upgrade runs,
 * SpecialLevelEffective reports one level lower.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class OS_PD_CommanderInfo {
	public string inventory_id;
	public string commander_id;
	public float exp;
	public float special_level;
	public List<string> skill_types;
	public List<string> recipes;

	public static event Action<string, float> OnCommanderSLUpgradeFinished;
	public float SpecialLevelEffective {
		// Example: special_level 3 during an upgrade gives 2, and Max keeps level 0 at 0.
		get { return isUpgradeInProgress() ? Mathf.Max(0, special_level - 1) : special_level; }
	}

	#region SL upgrade end time control
	public long _valid_after;
	public long valid_after {
		get { return _valid_after; }
		set {
			_valid_after = value;
			// The long is read as DateTime.ToBinary output, and isRunning turns on only when that
			// end time is still ahead of OSTimeManager's clock.
			valid_after_time = DateTime.FromBinary(_valid_after);
			isRunning = valid_after_time.Subtract(OSTimeManager.instance.UTCNow).TotalSeconds > 0;
		}
	}


	private bool isRunning;
	public long duration;

	private TimeSpan diff;
	private DateTime valid_after_time;
	public void Update() {
		if (isRunning) {
			diff = valid_after_time.Subtract(OSTimeManager.instance.UTCNow);
			if (diff.TotalSeconds <= 0) {
				// cooldown ended
				isRunning = false;
				if (OnCommanderSLUpgradeFinished != null) {
					OnCommanderSLUpgradeFinished(inventory_id, special_level);
				}
			}
		}
	}

	public bool isUpgradeInProgress() {
		// Because this rechecks the clock as well as the flag, it turns false at the end time even
		// before Update has run.
		return isRunning && valid_after_time.Subtract(OSTimeManager.instance.UTCNow).TotalSeconds > 0;
	}
	#endregion

	public OS_DB_Commander db { get { return OS_CommanderDB.instance.getDB(commander_id); } }
}
