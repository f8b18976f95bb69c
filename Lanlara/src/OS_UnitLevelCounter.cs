/*
 * Upgrade timer for one unit stat. Setting valid_after decodes a DateTime.ToBinary value as the
 * end time and starts the timer if that time is still ahead. Update, called repeatedly, stops the
 * timer and raises OnUnitUpgradeFinished with the unit id once the end time passes.
 * isUpgradeInProgress rechecks the clock as well as the flag.
 */
using UnityEngine;
using System;

[Serializable]
public class OS_UnitLevelCounter {
	public string unit_id;

	#region Unit Upgrade End Time control
	public long _valid_after;
	public long valid_after {
		get { return _valid_after; }
		set {
			_valid_after = value;
			valid_after_time = DateTime.FromBinary(_valid_after);
			// An end time at or before now leaves the timer stopped, so no finish event is raised
			// for it.
			isRunning = valid_after_time.Subtract(OSTimeManager.instance.UTCNow).TotalSeconds > 0;
		}
	}

	private bool isRunning;
	public long duration;

	private TimeSpan diff;
	private DateTime valid_after_time;

	public static event Action<string> OnUnitUpgradeFinished;
	public void Update() {
		if (isRunning) {
			diff = valid_after_time.Subtract(OSTimeManager.instance.UTCNow);
			if (diff.TotalSeconds <= 0) {
				// cooldown ended
				isRunning = false;
				if (OnUnitUpgradeFinished != null) {
					OnUnitUpgradeFinished(unit_id);
				}
			}
		}
	}

	public bool isUpgradeInProgress() {
		return isRunning && valid_after_time.Subtract(OSTimeManager.instance.UTCNow).TotalSeconds > 0;
	}
	#endregion
}
