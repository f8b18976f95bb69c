using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// The validation key of a level table: the request checksum of the table written out with its
/// keys in ordinal order at every depth, so the same data always gives the same key.
/// </summary>
public static class HashtableToHashString
{
	public static string genValidationKey(Hashtable table)
	{
		StringBuilder builder = new StringBuilder();
		append(table, builder);
		return BRANELORSysUtil.genHash(builder.ToString());
	}

	// Tables as {key:value,...}, lists as [value,...], anything else as invariant text.
	static void append(object value, StringBuilder builder)
	{
		if (value is Hashtable) {
			Hashtable table = (Hashtable)value;
			string[] keys = new string[table.Count];
			int i = 0;
			foreach (object key in table.Keys)
				keys[i++] = key.ToString();
			Array.Sort(keys, StringComparer.Ordinal);
			builder.Append('{');
			for (i = 0; i < keys.Length; i++) {
				if (i > 0)
					builder.Append(',');
				builder.Append(keys[i]).Append(':');
				append(table[keys[i]], builder);
			}
			builder.Append('}');
		}
		else if (value is ArrayList) {
			builder.Append('[');
			ArrayList list = (ArrayList)value;
			for (int i = 0; i < list.Count; i++) {
				if (i > 0)
					builder.Append(',');
				append(list[i], builder);
			}
			builder.Append(']');
		}
		else {
			builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
