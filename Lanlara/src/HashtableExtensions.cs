using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Typed reads of server data tables. A missing key reads as an empty string, 0 or null.
/// </summary>
public static class HashtableExtensions
{
	public static string getString(this Hashtable table, string key)
	{
		return Convert.ToString(table[key], CultureInfo.InvariantCulture);
	}

	public static int getInt(this Hashtable table, string key)
	{
		return Convert.ToInt32(table[key], CultureInfo.InvariantCulture);
	}

	public static double getDouble(this Hashtable table, string key)
	{
		return Convert.ToDouble(table[key], CultureInfo.InvariantCulture);
	}

	public static Hashtable getHashtable(this Hashtable table, string key)
	{
		return table[key] as Hashtable;
	}
}
