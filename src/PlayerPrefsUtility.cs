/*
 * Turns key-value sets and DateTimes into strings for PlayerPrefs and back, using delimited
 * key=value text and tick counts.
 */
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;

public class PlayerPrefsUtility
{
    // Dictionary<T, T> to string
    // NOTE: T has toString method
    public static string DictToString<T, V>(IEnumerable<KeyValuePair<T, V>> items,
        string format = null, char itemDelemiter = ',')
    {
        // The default format puts the delimiter after every pair and Trim strips only whitespace,
        // so {a:1,b:2} becomes a=1,b=2, with a trailing comma. A custom format ignores
        // itemDelemiter.
        format = (string.IsNullOrEmpty(format) ? "{0}={1}" + itemDelemiter : format);
        var sb = new StringBuilder();
        foreach (var pair in items)
        {
            sb.AppendFormat(format, pair.Key, pair.Value);
        }
        return sb.ToString().Trim();
    }

    // string to Dictinoary<string, string>
    public static Dictionary<string, string> StringToDict(string str,
        char itemDelimiter = ',', char pairDelimiter = '=')
    {
        var result = new Dictionary<string, string>();
        var sets = str.Split(itemDelimiter);
        foreach (var s in sets)
        {
            // The trailing empty item and items without exactly one pair delimiter are skipped; a
            // repeated key makes Add throw ArgumentException.
            var kv = s.Split(pairDelimiter);
            if (kv.Length == 2)
            {
                var key = kv[0];
                var value = kv[1];
                result.Add(key, value);
            }
        }
        return result;
    }

    public static DateTime StringToDateTime(string s)
    {
        var t = long.Parse(s);
        return new DateTime(t);
    }

    public static string DateTimeToString(DateTime dateTime)
    {
        return "" + dateTime.Ticks;
    }
}
