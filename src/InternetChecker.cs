/*
 * Tells whether the device has a network connection, as the engine reports it (mobile data or
 * local network). It says nothing about a given server being reachable.
 */
using UnityEngine;

public static class InternetChecker
{
    public static bool HasInternet
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
