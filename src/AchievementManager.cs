/*
 * Reports end-of-game achievements to Google Play Games for a signed-in player. EvaluateEndGame
 * reads the overall, session and game results from UserDataManager and unlocks each achievement
 * whose threshold is met. The tiered kill and combo achievements are nested, so a tier is checked
 * only after the tier below it has passed, and each passed tier also reports progress of 0 on the
 * next tier. RequestShowAchievements opens the achievements UI, going through
 * GooglePlayServicesManager.Login first when nobody is signed in.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class AchievementManager : Singleton<AchievementManager>
{
    private void Awake()
    {
        // Immortalize keeps this object across scene loads as the single instance and destroys any
        // duplicate GameObject; its return value is ignored because Awake does nothing else.
        Immortalize();
    }

    public void RequestShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            ShowAchievements();
        }
        else
        {
            // ShowAchievements is passed as the success callback, so the UI opens only after
            // authentication succeeds; if a login is already pending, Login returns at once and
            // this request is dropped.
            Singleton<GooglePlayServicesManager>.Instance.Login(ShowAchievements);
        }
    }

    private void ShowAchievements()
    {
        Social.Active.ShowAchievementsUI();
    }

    /// <summary>
    /// Every unlock and progress report in this class passes this callback, and its empty body
    /// means each call's result is ignored.
    /// </summary>
    void UnlockedAnAchievement(bool isUnlocked)
    {

    }
    
    public void EvaluateEndGame()
    {
        // Without a signed-in user the whole evaluation is skipped, and nothing is kept to report
        // later.
        if(!Social.localUser.authenticated)
        {
            return;
        }

        // The first-try unlock below has no condition, so it is sent at the end of every game.
        OverallResultData overallResultData = UserDataManager.Instance.overallResult;
        //first try
        PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_FIRST_TRY>", UnlockedAnAchievement);
        //first dragon kill
        if (overallResultData.kills > 0)
        {
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_FIRST_DRAGON_KILL>", UnlockedAnAchievement);
        }
        //flamethrower
        int kills = overallResultData.kills;
        // The flamethrower check at 200 kills stands alone, outside the nested kill chain below.
        if (kills >= 200)
        {
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_FLAMETHROWER>", UnlockedAnAchievement);
        }
        //dragonwipe 100
        if (kills >= 100)
        {
            // Example: with 600 kills the 100 and 500 achievements are unlocked, progress 0 is
            // reported for 2000, and the 2000 check fails, so the chain stops there.
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_100_DRAGONS_KILLED>", UnlockedAnAchievement);
            PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_500_DRAGONS_KILLED>", 0d, UnlockedAnAchievement);
            //dragonwipe 500
            if (kills >= 500)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_500_DRAGONS_KILLED>", UnlockedAnAchievement);
                PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_2000_DRAGONS_KILLED>", 0d, UnlockedAnAchievement);
                //dragonwipe 2000
                if (kills >= 2000)
                {
                    PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_2000_DRAGONS_KILLED>", UnlockedAnAchievement);
                    PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_5000_DRAGONS_KILLED>", 0d, UnlockedAnAchievement);
                    //dragonwipe 5000
                    if (kills >= 5000)
                    {
                        PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_5000_DRAGONS_KILLED>", UnlockedAnAchievement);
                        PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_10000_DRAGONS_KILLED>", 0d, UnlockedAnAchievement);
                        //dragonwipe 10000
                        if (kills >= 10000)
                        {
                            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_10000_DRAGONS_KILLED>", UnlockedAnAchievement);
                        }
                    }
                }
            }
        }
        //persistent
        SessionResultData sessionResultData = UserDataManager.Instance.sessionResult;
        // This count comes from the session result, not the overall result used for kills.
        if (sessionResultData.retryCount >= 10)
        {
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_PERSISTENT>", UnlockedAnAchievement);
        }
        //sixsigma
        GameResultData gameResultData = UserDataManager.Instance.gameResult;
        // Flawless kills come from the result of the single game just ended.
        if (gameResultData.flawlessKills >= 100)
        {
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_SIXSIGMA>", UnlockedAnAchievement);
        }
        //combo growing
        int combo = gameResultData.maxCombo;
        if (combo >= 10)
        {
            // Example: a max combo of 120 unlocks growing, expert and master, and reports progress
            // 0 for grand master.
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_COMBO_GROWING>", UnlockedAnAchievement);
            PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_COMBO_EXPERT>", 0d, UnlockedAnAchievement);
            //combo expert
            if (combo >= 50)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_COMBO_EXPERT>", UnlockedAnAchievement);
                PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_COMBO_MASTER>", 0d, UnlockedAnAchievement);
                //combo master
                if (combo >= 100)
                {
                    PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_COMBO_MASTER>", UnlockedAnAchievement);
                    PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_COMBO_GRAND_MASTER>", 0d, UnlockedAnAchievement);
                    //combo grand master
                    if (combo >= 200)
                    {
                        PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_COMBO_GRAND_MASTER>", UnlockedAnAchievement);
                        PlayGamesPlatform.Instance.ReportProgress("<ACHIEVEMENT_ID_COMBO_LEGEND>", 0d, UnlockedAnAchievement);
                        //combo legend
                        if (combo >= 500)
                        {
                            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_COMBO_LEGEND>", UnlockedAnAchievement);
                        }
                    }
                }
            }
        }

        //tourn dsiplayer
        if(TournamentManager.IsTournamentMode)
        {
            // Unlocked whenever the game ended while tournament mode was on.
            PlayGamesPlatform.Instance.UnlockAchievement("<ACHIEVEMENT_ID_TOURN_DISPLAYER>", UnlockedAnAchievement);
        }
    }

    /// <summary>
    /// Lets other code unlock one achievement by ID, with the same sign-in guard as
    /// EvaluateEndGame.
    /// </summary>
    public void UnlockAchievement(string achievementID)
    {
        if(!Social.localUser.authenticated)
        {
            return;
        }

        PlayGamesPlatform.Instance.UnlockAchievement(achievementID, UnlockedAnAchievement);
    }
}
