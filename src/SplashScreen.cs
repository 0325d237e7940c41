/*
 * At startup, requests the main menu scene and logs one analytics event. The event carries the
 * local date and time, the app version, the device identifier and fixed session and source fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BeltarixUnityWrapper;

public class SplashScreen : MonoBehaviour
{
    private void Start()
    {
        UI.MainScreen.Load();
        // Date as day/month/year and time as 24-hour local time.
        var date = DateTime.Now.ToString("dd/MM/yyyy");
        var timeOfDay = DateTime.Now.ToString("HH:mm:ss");
        var _eventName = "Superbheemclash_screen_Open";
        var _eventParams = new Dictionary<string, string>()
                {
                    {"Date", date },
                    {"Time", timeOfDay},
                    {"AppVersion",Singleton<VersionChecker>.Instance.CurrentVersionName },
                    {"Device_Id",SystemInfo.deviceUniqueIdentifier },
                    {"SessionID","YOUR_SESSION_ID" },
                    {"Acquisition_Source",string.Empty },
                    {"Installation_Source","GooglePlay" }
                };
        NAZARASDK.Analytics.TDLogEvent(_eventName, _eventParams);
    }
}
