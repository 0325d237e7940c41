/*
 * Gives every request and response type JSON conversion through JsonUtility. T is the derived type
 * itself, so FromJson returns that type, and ToJson writes the public fields of the object's
 * runtime type.
 */
using UnityEngine;

// It's the base class for serializable for another ATDefinition
// We cannot use JsonUtility.FromJson to deserialize list of object
// The script is for making wrapper to be ableto use FromJson as list
public class ATDefinition<T> where T : class
{
    #region PUBLIC
    public static T FromJson(string text)
    {
        return JsonUtility.FromJson<T>(text);
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
    #endregion
}
