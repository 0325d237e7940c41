/*
 * Generic base of the scripts that exist once in a scene (managers and panels). Instance finds the
 * one in the loaded scenes on first use and keeps it until that object is destroyed. Unlike
 * Singleton<T> it never creates one, so it is null in a scene that has none, and callers may test
 * it, as WorldManager.SetCurrentWorld does before applying a world's appearance.
 */
using UnityEngine;

public abstract class Manager<T> : MonoBehaviour where T : Manager<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so after a scene change the next
            // scene's object is looked up again.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
