/*
 * Generic base that gives each subclass one shared instance. Instance returns an existing
 * component of type T, or creates a GameObject for it, and returns null once the application has
 * started quitting. Immortalize, called from a subclass's Awake, claims the instance and keeps it
 * across scene loads, or destroys a duplicate GameObject and returns false.
 */
using UnityEngine;

public abstract class Singleton<T> : TALDEVIO.QGMonobehaviour where T : Singleton<T>
{
    /// <summary>
    /// Static fields belong to each closed type, so every T has its own instance, lock and quit
    /// flag.
    /// </summary>
    private static bool isApplicationQuit = false;
    private static T instance;
    private static object _lock = new object();

    protected Singleton()
    {
    }

    internal static T Instance
    {
        get
        {
            if (isApplicationQuit)
            {
                return null;
            }

            lock (_lock)
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    // The created object is named after the type.
                    instance = new GameObject().AddComponent<T>();
                    instance.name = typeof(T).Name;
                }
            }
            return instance;
        }
    }

    protected bool Immortalize()
    {
        if (instance == null)
        {
            instance = (T)this;
            DontDestroyOnLoad(gameObject);
            return true;
        }
        // This case covers the getter having already found this object before its Awake ran.
        if (instance == this)
        {
            DontDestroyOnLoad(gameObject);
            return true;
        }
        // Destroys the whole GameObject, including any other components on it.
        Destroy(gameObject);
        return false;
    }

    private void OnApplicationQuit()
    {
        isApplicationQuit = true;
    }
}
