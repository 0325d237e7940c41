/*
 * Keeps one StartupManager alive across scene loads; ScreenManager checks whether one exists.
 */
using UnityEngine;

public class StartupManager : Singleton<StartupManager>
{
    private void Awake()
    {
        Immortalize();
    }
}
