/*
 * Handles Google Play Games sign-in and the leaderboard. Login activates the Play Games platform
 * and authenticates, storing success in PlayerPrefs so that Awake can sign in silently on a later
 * launch. isStandBy is set through WillStandBy together with the device activity indicator, and it
 * blocks overlapping logins, score submissions and leaderboard opens while one is pending.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;

public class GooglePlayServicesManager : Singleton<GooglePlayServicesManager>
{
    private static readonly PlayGamesClientConfiguration ClientConfiguration
        = new PlayGamesClientConfiguration.Builder().Build();

    private bool isStandBy = false;

    public bool HasLogin
    {
        set
        {
            // Kept as 1 or 0 under the key GooglePlayLogin; a missing key reads as false.
            PlayerPrefs.SetInt("GooglePlayLogin", value ? 1 : 0);
        }
        get
        {
            return PlayerPrefs.GetInt("GooglePlayLogin", 0) == 1 ? true : false;
        }
    }

    private void Awake()
    {
        // A duplicate instance is destroyed and skips the auto-login.
        if (!Immortalize())
        {
            return;
        }

        if (HasLogin)
        {
            // isAuto set to true suppresses the failure popup during the silent sign-in.
            Login(null, true);
        }
    }

    public void Login(Action onSuccess = null, bool isAuto = false)
    {
        if (isStandBy)
        {
            return;
        }
        WillStandBy(true);

        // The platform is initialised and activated on every Login, before the check for an
        // existing sign-in.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(ClientConfiguration);
        GooglePlayGames.PlayGamesPlatform.Activate();

        if (Social.localUser.authenticated)
        {
            // An already signed-in user clears standby and returns without calling onSuccess.
            WillStandBy(false);
            return;
        }

        Social.localUser.Authenticate((bool success) =>
        {
            // Standby is cleared before onSuccess runs; otherwise ShowLeaderboards, passed as
            // onSuccess, would see isStandBy and return.
            WillStandBy(false);
            if (success)
            {
                HasLogin = true;
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else if (!isAuto)
            {
                Singleton<GenericPopupManager>.Instance.Show("googleloginfailed");
            }
        });
    }

    #region ACHIEVEMENTS



    #endregion

    #region LEADERBOARDS

    public void RequestShowLeaderboards()
    {
        if (isStandBy)
        {
            return;
        }

        if (Social.localUser.authenticated)
        {
            ShowLeaderboards();
        }
        else
        {
            Login(ShowLeaderboards);
        }
    }

    public void SubmitLeaderboardScore(int score)
    {
        if (isStandBy)
        {
            return;
        }

        if (!Social.localUser.authenticated)
        {
            return;
        }

        WillStandBy(true);
        // The callback clears standby whether or not the report succeeded, and a failed score is
        // not resent.
        Social.ReportScore(score, "<LEADERBOARD_ID>", (bool success) => WillStandBy(false));
    }

    private void ShowLeaderboards()
    {
        if (isStandBy)
        {
            return;
        }
        Social.ShowLeaderboardUI();
    }

    #endregion

    private void WillStandBy(bool willStandBy)
    {
        if (willStandBy)
        {
            Handheld.StartActivityIndicator();
        }
        else
        {
            Handheld.StopActivityIndicator();
        }
        isStandBy = willStandBy;
    }
}
