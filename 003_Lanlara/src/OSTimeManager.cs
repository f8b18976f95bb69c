using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// The game's clock: UTC on the server's time. The device clock is used, shifted by the gap to
/// the server time found at the last syncTime; before the first sync the gap is zero.
/// </summary>
public class OSTimeManager : DorroRix.MonoSingletonBase<OSTimeManager> {

	TimeSpan serverOffset = TimeSpan.Zero;

	public DateTime UTCNow {
		get { return DateTime.UtcNow + serverOffset; }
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
		DateTime serverNow = BRANELORSysUtil.UnixTimeStampToDateTime(Convert.ToDouble(world["current_time"], CultureInfo.InvariantCulture));
		serverOffset = serverNow - DateTime.UtcNow;
		print("syncTime: server " + serverNow + ", offset " + serverOffset);
	}
}
