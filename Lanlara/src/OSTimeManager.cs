using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// The game's clock: UTC on the server's time. It runs on from the server time found at the last
/// syncTime (before the first sync, from the device clock at start) by Time.realtimeSinceStartup,
/// so it keeps pace with the frames and a change of the device clock does not move it.
/// </summary>
public class OSTimeManager : DorroRix.MonoSingletonBase<OSTimeManager> {

	DateTime syncedNow = DateTime.UtcNow;
	float syncedRealtime;

	public override void Awake() {
		base.Awake();
		syncedRealtime = Time.realtimeSinceStartup;
	}

	public DateTime UTCNow {
		get { return syncedNow.AddSeconds(Time.realtimeSinceStartup - syncedRealtime); }
	}

	/// <summary>
	/// UTCNow as whole seconds since the Unix epoch, as sent to the server.
	/// </summary>
	public string CurrentTime {
		get { return ((long)(UTCNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString(CultureInfo.InvariantCulture); }
	}

	/// <summary>
	/// world["current_time"] is the server's time as a Unix timestamp in seconds.
	/// </summary>
	public void syncTime(Hashtable world) {
		syncedNow = BRANELORSysUtil.UnixTimeStampToDateTime(Convert.ToDouble(world["current_time"], CultureInfo.InvariantCulture));
		syncedRealtime = Time.realtimeSinceStartup;
		print("syncTime: server " + syncedNow);
	}
}
