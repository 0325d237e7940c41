/*
 * Extension helpers used across the client: JSON conversion and simple text merging of JSON
 * objects, string presence checks, millisecond Unix timestamps, date and countdown text, digit
 * extraction, copies made by a JSON round trip, and array edits that return new arrays. Network
 * calls pass their optional request objects through Validate before serializing them. They feed
 * raw response text through FromJson, which turns a missing body into null. The array methods
 * leave the input array as it is and build a new array one slot longer or shorter.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public static class ATExtensions
{
    /// <summary>
    /// Forwards to the static validator on ATOptional, so call sites can chain it directly on an
    /// optional request object.
    /// </summary>
    public static T Validate<T>(this T optional) where T : ATOptional<T>, new()
    {
        return ATOptional<T>.Validate(optional);
    }
    public static T FromJson<T>(this string json) where T : class
    {
        // HTTPManager hands the callback null on an error: answer null then.
        return json.HasValue() ? JsonUtility.FromJson<T>(json) : null;
    }
    public static string JsonMerge(this string sourceJson, string appendJson)
    {
        // A null or empty append returns the source as it is, so an optional object that
        // serializes to nothing adds no fields.
        if (!appendJson.HasValue())
        {
            return sourceJson;
        }

        // Cuts the source before its last closing brace and the append after its first opening
        // brace, then joins them with a comma; merging {"a":1} with {"b":2} gives {"a":1, "b":2}.
        int jsonLastIndex = sourceJson.LastIndexOf("}");
        int appendStartIndex = appendJson.IndexOf("{") + 1;
        return sourceJson.Substring(0, jsonLastIndex) + ", " + appendJson.Substring(appendStartIndex, appendJson.Length - appendStartIndex);
    }
    public static bool HasValue(this string text)
    {
        return !string.IsNullOrEmpty(text) && text.Length > 0;
    }
    public static long ToTimestamp(this DateTime dateTime)
    {
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Milliseconds since the Unix epoch in UTC; local times are converted to UTC first, and
        // times before the epoch give a negative value.
        return (long)(dateTime.ToUniversalTime() - epoch).TotalMilliseconds;
    }
    public static DateTime FromTimestamp(this DateTime dateTime, long timestamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddMilliseconds(timestamp).ToLocalTime();
    }
    public static string ToDateString(this DateTime dateTime)
    {
        // A default DateTime or any time at or before the epoch has a non-positive timestamp and
        // is shown as a dash.
        if (dateTime.ToTimestamp() <= 0)
        {
            return "-";
        }
        return dateTime.ToLongDateString();
    }
    public static string ToTimeRemaining(this DateTime dateTime)
    {
        // Builds text from whole days, hours and minutes: 2 days 3 hours 5 minutes gives "2 Days
        // 3h 5m ", and 1 day 0 hours 10 minutes gives "1 Day 10m "; a time already past yields a
        // single space.
        TimeSpan span = dateTime - DateTime.Now ;
        string timeRemaining = string.Empty;
        if (span.Days > 0)       {
            timeRemaining = timeRemaining + span.Days + " Day";
                   }
        if (span.Days > 1)       {
            timeRemaining = timeRemaining + "s ";
        }
        else        {
            timeRemaining = timeRemaining + " ";
        }
        if (span.Hours > 0)
        {
            timeRemaining = timeRemaining + span.Hours + "h ";
        }
        if (span.Minutes > 0)
        {
            timeRemaining = timeRemaining + span.Minutes + "m ";
        }
        return timeRemaining;
    }
    public static int GetAmount(this string text)
    {
        // Strips every non-digit, so "x1,250" becomes 1250 and "-5" becomes 5; when no digits are
        // left, or the number exceeds int range, TryParse fails and 0 is returned.
        string numString = Regex.Replace(text, "[^0-9]", string.Empty);
        int amount = 0;
        Int32.TryParse(numString, out amount);
        return amount;
    }
    public static T Clone<T>(this T source)
    {
        // Only what JsonUtility serializes is copied: public or SerializeField fields, not
        // properties or dictionaries.
        var json = JsonUtility.ToJson(source);
        return JsonUtility.FromJson<T>(json);
    }
    public static TNewType Clone<TOldType, TNewType>(this TOldType source)
    {
        // Fields are matched by name, so fields absent from the target type are dropped and target
        // fields with no match keep their defaults.
        var json = JsonUtility.ToJson(source);
        return JsonUtility.FromJson<TNewType>(json);
    }
    public static int ToInt(this string s)
    {
        // int.Parse throws on null, empty or non-numeric text, unlike GetAmount, which falls back
        // to 0.
        return int.Parse(s);
    }
    public static long ToLong(this string s)
    {
        return long.Parse(s);
    }
    #region Array methods
    public static T[] Insert<T>(this T[] original, T itemToAdd)
    {
        // The new item takes index 0 and every existing element moves up one place.
        T[] result = new T[original.Length + 1];
        result[0] = itemToAdd;
        for (int i = 1, j = result.Length; i < j; i++)
        {
            result[i] = original[i - 1];
        }
        return result;
    }
    public static T[] Add<T>(this T[] original, T itemToAdd)
    {
        T[] result = new T[original.Length + 1];
        for (int i = 0, j = original.Length; i < j; i++)
        {
            result[i] = original[i];
        }
        result[result.Length - 1] = itemToAdd;
        return result;
    }
    public static T[] RemoveAtIndex<T>(this T[] original, int indexToRemove)
    {
        // Copies every element except the one at indexToRemove and closes the gap: removing index
        // 1 from [a, b, c] gives [a, c].
        T[] result = new T[original.Length - 1];
        int nextIndex = 0;
        for (int i = 0, j = original.Length; i < j; i++)
        {
            Debug.Log(i + " " + nextIndex + " " + indexToRemove);
            if (i != indexToRemove)
            {
                result[nextIndex++] = original[i];
            }
        }
        return result;
    }
    #endregion
}
