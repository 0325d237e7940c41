/*
 * Stores three one-time notice flags in PlayerPrefs as the integers 1 and 0, so they outlast the
 * session. Each getter reads a missing key as false. No code here calls PlayerPrefs.Save, so
 * writes go to disk whenever Unity next saves them.
 */
using UnityEngine;

public class EventsManager
{
    public static bool UnlockedWorldNotice
    {
        get
        {
            // Any stored value other than 1 reads as false.
            return PlayerPrefs.GetInt("UnlockedWorldNotice", 0) == 1 ? true : false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("UnlockedWorldNotice", 1);
            }
            else
            {
                PlayerPrefs.SetInt("UnlockedWorldNotice", 0);
            }
        }
    }

    public static bool UnlockedWorldNoticePayout
    {
        get
        {
            return PlayerPrefs.GetInt("UnlockedWorldNoticePayout", 0) == 1 ? true : false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("UnlockedWorldNoticePayout", 1);
            }
            else
            {
                PlayerPrefs.SetInt("UnlockedWorldNoticePayout", 0);
            }
        }
    }

    public static bool UnlockedWorldNoticeMainScreen
    {
        get
        {
            return PlayerPrefs.GetInt("UnlockedWorldNoticeMainScreen", 0) == 1 ? true : false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("UnlockedWorldNoticeMainScreen", 1);
            }
            else
            {
                PlayerPrefs.SetInt("UnlockedWorldNoticeMainScreen", 0);
            }
        }
    }
}
