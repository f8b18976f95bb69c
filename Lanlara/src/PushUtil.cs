/// <summary>
/// The device's push token for the server: the id that GCM registration gave, or an empty string
/// while there is none.
/// </summary>
public static class PushUtil {
	public static string getPushToken() {
		if (MCSGCMManager.instance == null || MCSGCMManager.instance.deviceToken == null) {
			return string.Empty;
		}
		return MCSGCMManager.instance.deviceToken;
	}
}
