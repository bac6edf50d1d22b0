using UnityEngine;
using Services;

/// <summary>
/// Front for the games platform (sign-in, leaderboard, achievements, cloud save) and the ad network.
/// With "AdOff" bought, no banner and no interstitial is shown.
/// </summary>
public class GPGSMng : Singleton<GPGSMng>
{
    public delegate void LoadSuccess(bool success);
    // Set by the caller after LoadFromCloud accepted, and called on a later frame with whether a
    // save was found.
    public LoadSuccess loadSuccess;

    bool login;

    const string leaderBoardId = "LEADERBOARD_ID_SCORE";

    public void InitializeGPGS()
    {
        login = false;
    }

    public void LoginGPGS()
    {
        GamesPlatform.SignIn(success => login = success);
    }

    // The banner is left to AdmobOn, which MainManager calls again once the cloud save may have
    // set AdOff.
    public void AdmobStart()
    {
    }

    public void AdmobOn()
    {
        if (!PlayerPrefs.HasKey("AdOff"))
            Ads.ShowBanner();
        else
            Ads.HideBanner();
    }

    public void BuyNoAdsAdmobOff()
    {
        Ads.HideBanner();
    }

    /// <summary>
    /// Shows nothing with AdOff. A shown ad restarts the time and clear counters that
    /// GameUIManager.ShowAd counts from.
    /// </summary>
    public void ShowInterstitialAd()
    {
        if (PlayerPrefs.HasKey("AdOff"))
            return;

        Ads.ShowInterstitial("clear");
        DataBase.GetInstance.adTimeCount = 0;
        DataBase.GetInstance.adClearCount = 0;
    }

    public void ShowHintInterstitialAd()
    {
        Ads.ShowInterstitial("hint");
    }

    public void PostAchievement(string id)
    {
        if (login)
            GamesPlatform.UnlockAchievement(id);
    }

    public void LeaderBoardOn()
    {
        if (login)
            GamesPlatform.ShowLeaderboard();
    }

    public void ShowAchievementPanel()
    {
        if (login)
            GamesPlatform.ShowAchievements();
    }

    public void LeaderBoardSaveScore(int score)
    {
        if (login)
            GamesPlatform.ReportScore(score, leaderBoardId);
    }

    public void SaveToCloud()
    {
        if (login)
            GamesPlatform.SaveToCloud(DataBase.GetInstance.GameDataToString());
    }

    /// <summary>
    /// False until signed in. Once accepted, the save found is written into PlayerPrefs and
    /// loadSuccess is called on a later frame: true when there was a save, false when none.
    /// </summary>
    public bool LoadFromCloud()
    {
        if (!login)
            return false;

        GamesPlatform.LoadFromCloud(data =>
        {
            if (data != null)
                DataBase.GetInstance.StringToGameData(data);

            if (loadSuccess != null)
                loadSuccess(data != null);
        });

        return true;
    }
}
