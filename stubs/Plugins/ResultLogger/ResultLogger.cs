// Stand-in for Prime31's ResultLogger: prints a result (tables and lists written out in full) to the log.
using System.Collections;
using System.Text;
using UnityEngine;

public static class ResultLogger
{
    public static void logObject(object result)
    {
        StringBuilder text = new StringBuilder();
        Append(text, result, 0);
        Debug.Log(text.ToString());
    }

    public static void logHashtable(Hashtable result)
    {
        logObject(result);
    }

    private static void Append(StringBuilder text, object value, int depth)
    {
        string indent = new string(' ', depth * 2);
        IDictionary dict = value as IDictionary;
        IEnumerable list = value as IEnumerable;
        if (dict != null)
        {
            text.Append("{\n");
            foreach (DictionaryEntry entry in dict)
            {
                text.Append(indent).Append("  ").Append(entry.Key).Append(": ");
                Append(text, entry.Value, depth + 1);
                text.Append('\n');
            }
            text.Append(indent).Append('}');
        }
        else if (list != null && !(value is string))
        {
            text.Append("[\n");
            foreach (object item in list)
            {
                text.Append(indent).Append("  ");
                Append(text, item, depth + 1);
                text.Append('\n');
            }
            text.Append(indent).Append(']');
        }
        else
        {
            text.Append(value == null ? "null" : value.ToString());
        }
    }
}
