using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Static helpers shared by the game: logging, UI creation, server data loading, request
/// checksums, platform and language queries, sounds, the native web view and notifications.
/// </summary>
public static class BRANELORSysUtil
{
	public static void p(object msg)
	{
		Debug.Log(msg);
	}

	#region UI

	/// <summary>
	/// Instantiates the prefab Resources/UI/name and returns its T component.
	/// </summary>
	public static T createUI<T>(string name) where T : Component
	{
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/" + name))).GetComponent<T>();
	}

	/// <summary>
	/// Instantiates the prefab under parent at the world position given, at unit local scale.
	/// </summary>
	public static T instantiateUIPrefab<T>(Transform parent, GameObject prefab, Vector3 position) where T : Component
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent;
		go.transform.position = position;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<T>();
	}

	/// <summary>
	/// Parents child to parent; callers set the local position, rotation and scale after.
	/// </summary>
	public static void makeChild(GameObject child, GameObject parent)
	{
		child.transform.parent = parent.transform;
	}

	/// <summary>
	/// Destroys the direct children of parent that have a T component (at the end of the frame).
	/// </summary>
	public static void deleteChildren<T>(Transform parent) where T : Component
	{
		foreach (Transform child in parent) {
			if (child.GetComponent<T>() != null)
				UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// True only the first time it is asked on this device.
	/// </summary>
	public static bool needOpenCoachMark()
	{
		if (PlayerPrefs.GetInt("DF_COACHMARK_OPENED", 0) == 1)
			return false;
		PlayerPrefs.SetInt("DF_COACHMARK_OPENED", 1);
		PlayerPrefs.Save();
		return true;
	}

	#endregion

	#region server data

	/// <summary>
	/// Sets each public field of obj that data has a key of the same name for, converted to the
	/// field's type (enums by name); other fields keep their values. Returns obj.
	/// </summary>
	public static T loadField<T>(T obj, Hashtable data)
	{
		foreach (FieldInfo field in obj.GetType().GetFields()) {
			if (data.ContainsKey(field.Name))
				field.SetValue(obj, toFieldType(data[field.Name], field.FieldType));
		}
		return obj;
	}

	/// <summary>
	/// Refills list with one new T per table of items, loaded by loadField, and returns it.
	/// </summary>
	public static List<T> loadObjects<T>(List<T> list, ArrayList items) where T : new()
	{
		list.Clear();
		foreach (Hashtable item in items)
			list.Add(loadField(new T(), item));
		return list;
	}

	static object toFieldType(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
			return value;
		if (type.IsEnum)
			return Enum.Parse(type, value.ToString());
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The request checksum: MD5, as lowercase hex, of str followed by the app's signature key.
	/// </summary>
	public static string genHash(string str)
	{
		using (MD5 md5 = MD5.Create()) {
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str + DorroRixSettings.config.sig_key));
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
		}
	}

	/// <summary>
	/// A number sent as text; anything else reads as 0.
	/// </summary>
	public static int toInt(string str)
	{
		int n;
		int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
		return n;
	}

	/// <summary>
	/// A money type name sent by the server ("coins", "bills"); any other name is invalid.
	/// </summary>
	public static GameProgressManager.PRICE_TYPE ToPriceType(string moneyType)
	{
		if (moneyType == null || !Enum.IsDefined(typeof(GameProgressManager.PRICE_TYPE), moneyType))
			return GameProgressManager.PRICE_TYPE.invalid;
		return (GameProgressManager.PRICE_TYPE)Enum.Parse(typeof(GameProgressManager.PRICE_TYPE), moneyType);
	}

	public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp);
	}

	/// <summary>
	/// Today's date on the server clock, e.g. "2024-05-31".
	/// </summary>
	public static string todayStr()
	{
		return OSTimeManager.instance.UTCNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Non-ASCII characters as \uXXXX escapes.
	/// </summary>
	public static string encodeUnicodeString(string str)
	{
		return escapeNonAscii(str, "\\u");
	}

	/// <summary>
	/// Non-ASCII characters as %uXXXX escapes.
	/// </summary>
	public static string encodeUnicodeStringU(string str)
	{
		return escapeNonAscii(str, "%u");
	}

	static string escapeNonAscii(string str, string prefix)
	{
		StringBuilder builder = new StringBuilder();
		foreach (char c in str) {
			if (c > 127)
				builder.Append(prefix).Append(((int)c).ToString("x4"));
			else
				builder.Append(c);
		}
		return builder.ToString();
	}

	/// <summary>
	/// The public fields and properties of obj, for the log.
	/// </summary>
	public static string prettyString(object obj)
	{
		StringBuilder builder = new StringBuilder(obj.GetType().Name).Append(" {");
		foreach (FieldInfo field in obj.GetType().GetFields())
			builder.Append(' ').Append(field.Name).Append(": ").Append(field.GetValue(obj)).Append(';');
		foreach (PropertyInfo property in obj.GetType().GetProperties()) {
			if (property.GetIndexParameters().Length == 0)
				builder.Append(' ').Append(property.Name).Append(": ").Append(property.GetValue(obj, null)).Append(';');
		}
		return builder.Append(" }").ToString();
	}

	#endregion

	#region platform

	/// <summary>
	/// The key of this platform in the server's per-OS tables: "ios" or "android".
	/// </summary>
	public static string getOS()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
	}

	/// <summary>
	/// The version of the operating system the game runs on.
	/// </summary>
	public static string getOSVer()
	{
		return Environment.OSVersion.VersionString;
	}

	public static bool isEditor()
	{
		return Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer;
	}

	public static bool isIdiomIpad()
	{
		return SystemInfo.deviceModel.StartsWith("iPad");
	}

	/// <summary>
	/// The device language as a two-letter ISO code, e.g. "en" or "ko". A machine with no language
	/// set reads as English.
	/// </summary>
	public static string getISOSysLang()
	{
		string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		return lang == "iv" ? "en" : lang;
	}

	/// <summary>
	/// The screen size, e.g. "1280x720", logged at start.
	/// </summary>
	public static string getCurrentResultion()
	{
		string resolution = Screen.width + "x" + Screen.height;
		p("resolution: " + resolution);
		return resolution;
	}

	/// <summary>
	/// Asks the Cyronex plugin on the Java side whether the Cyronex app is installed.
	/// </summary>
	public static bool canOpenCyronexApp()
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.dorrorix.CyronexManager")) {
			return pluginClass.CallStatic<bool>("canOpenCyronexApp");
		}
	}

	/// <summary>
	/// Writes the screen, after this frame is drawn, to app_screenshot.png in persistentDataPath.
	/// </summary>
	public static IEnumerator saveScreenshotToDoccuments()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "app_screenshot.png"), tex.EncodeToPNG());
	}

	/// <summary>
	/// Downloads the image at url and saves it as PNG to path. Without overwrite, an image already
	/// at path is kept; a failed download saves nothing.
	/// </summary>
	public static IEnumerator coLoadImgFromWWWAndSaveToCache(string url, string path, bool overwrite)
	{
		if (!overwrite && File.Exists(path))
			yield break;
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
			File.WriteAllBytes(path, www.texture.EncodeToPNG());
	}

	#endregion

	#region sounds

	/// <summary>
	/// Plays the sound only when an AudioController is in the scene.
	/// </summary>
	public static void playSafe(string audioId)
	{
		if (UnityEngine.Object.FindObjectOfType(typeof(AudioController)) != null)
			AudioController.Play(audioId);
	}

	/// <summary>
	/// Plays the sound only when one is set.
	/// </summary>
	public static void tryPlay(string audioId)
	{
		if (!string.IsNullOrEmpty(audioId))
			AudioController.Play(audioId);
	}

	#endregion

	#region web view and notifications

	// There is no native web view on this device: the calls are logged.
	public static void showInlineWebView(string url, int x, int y, int width, int height, Vector2 bounds)
	{
		p("showInlineWebView: " + url + " at " + x + "," + y + " " + width + "x" + height + " bounds " + bounds.x + "-" + bounds.y);
	}

	public static void hideInlineWebView()
	{
		p("hideInlineWebView");
	}

	public static void restoreInlineWebView(int x, int y, int width, int height)
	{
		p("restoreInlineWebView at " + x + "," + y + " " + width + "x" + height);
	}

	public static void closeInlineWebView()
	{
		p("closeInlineWebView");
	}

	public static void scheduleLocalNotification(int reqCode, string body, DateTime when)
	{
		LocalNotiUtil.scheduleLocalNotification(reqCode, string.Empty, body, when);
	}

	// Clearing shown notifications has no call on the notification manager: it is logged.
	public static void clearNotification()
	{
		p("clearNotification");
	}

	#endregion
}
