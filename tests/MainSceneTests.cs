/*
 * Checks the title scene across launch conditions that each test sets before Start. These include
 * prefs, a cloud file, the offline flag and, in one case, the platform. Each test advances time
 * with wait commands and then reads prefs, object transforms and sprites, ad and store stubs, log
 * lines and screen dumps. The first-launch tests separate online, offline, cloud-restore and
 * editor behaviour for starting coins and the intro finger.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The title scene (Main) as the start command opens it: first start, intro, back key,
/// options, sound, no-ads, platform panels, shop, coin and score views, cloud save.</summary>
public class MainSceneTests
{
    /// <summary>
    /// With no prefs and an empty cloud, the loading image shows at 0.1 s. By 2.1 s the player has
    /// 15 coins, FirstStart is 1, the TouchObj finger shows and the log records the empty cloud
    /// read.
    /// </summary>
    [Fact]
    public void FirstLaunchOnlineWithEmptyCloudGivesFifteenCoins()
    {
        using Game game = new Game().Start();
        game.Run("wait 0.1");
        Assert.True(Game.Find<LoadingObj>("LoadingImg").gameObject.activeSelf);
        game.Run("wait 2");
        Assert.Equal(15, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        Assert.True(Game.Find<GameObjReset>("TouchObj").gameObject.activeSelf);
        Assert.False(Game.Find<LoadingObj>("LoadingImg").gameObject.activeSelf);
        Assert.Contains("cloud read (none)", game.Log);
    }

    /// <summary>
    /// The cloud text holds "key,value|" entries, and each one ends up in prefs. No Coin key is
    /// written when the cloud holds data, and FirstStart ends as 1 even though the cloud held 3.
    /// </summary>
    [Fact]
    public void FirstLaunchOnlineRestoresTheCloudSaveWithoutCoins()
    {
        using Game game = new Game(g => g.Cloud("1001,1|1002_Hint,1|Score,250|FirstStart,3|")).Start();
        game.Run("wait 2");
        Assert.True(PlayerPrefs.HasKey("1001"));
        Assert.True(PlayerPrefs.HasKey("1002_Hint"));
        Assert.Equal(250, PlayerPrefs.GetInt("Score"));
        Assert.False(PlayerPrefs.HasKey("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
    }

    /// <summary>
    /// AdOff restored from the cloud on a first launch keeps the banner hidden.
    /// </summary>
    [Fact]
    public void NoAdsRestoredFromTheCloudOnAFirstLaunchLeavesNoBanner()
    {
        using Game game = new Game(g => g.Cloud("AdOff,1|Score,3|")).Start();
        game.Run("wait 2");
        Assert.True(PlayerPrefs.HasKey("AdOff"));
        Assert.False(Services.Ads.BannerShown);
    }

    /// <summary>
    /// Offline, coins are still given. At 1 s the intro fill is complete but the finger is not
    /// shown yet; it shows by 3 s, and the log records a failed sign-in.
    /// </summary>
    [Fact]
    public void FirstLaunchOfflineGivesCoinsAndHoldsTheIntro()
    {
        using Game game = new Game(offline: true).Start();
        game.Run("wait 1");
        Assert.Equal(15, PlayerPrefs.GetInt("Coin"));
        Assert.False(Game.Find<GameObjReset>("TouchObj").gameObject.activeSelf);
        Assert.Equal(1, Game.Find<Image>("One").fillAmount);
        game.Run("wait 2");
        Assert.True(Game.Find<GameObjReset>("TouchObj").gameObject.activeSelf);
        Assert.Contains("sign-in failed", game.Log);
    }

    /// <summary>
    /// The platform is switched to the editor after Start but before any frame runs. Coins then
    /// arrive within 0.1 s with no cloud read logged.
    /// </summary>
    [Fact]
    public void FirstLaunchInTheEditorGivesCoinsAtOnce()
    {
        using Game game = new Game().Start();
        Application.platform = RuntimePlatform.WindowsEditor;
        game.Run("wait 0.1");
        Assert.Equal(15, PlayerPrefs.GetInt("Coin"));
        Assert.True(Game.Find<GameObjReset>("TouchObj").gameObject.activeSelf);
        Assert.DoesNotContain("cloud read", game.Log);
    }

    [Fact]
    public void FingerLineFadesOnceWhenFullAndItsReplayedNumberOutlivesTheOldFade()
    {
        using Game game = new Game(offline: true).Start();
        // Set as a scene may: the line fades once full; the number pops once and fades 9.5 s
        // later, after the finger's ten-second replay has restarted it.
        FillImgObj line = Game.Find<FillImgObj>("FingerLine");
        line.remove = true;
        numberAni number = Game.Find<numberAni>("FingerNumber");
        (number.loop, number.remove, number.removeDelayTime) = (false, true, 9.5f);
        // Totals run to 2.6 s (finger shown), 5.6 s (line faded to 0) and 14.1 s (number still at
        // full alpha).
        game.Run("wait 2.6");
        Assert.True(Game.Find<GameObjReset>("TouchObj").gameObject.activeSelf);
        game.Run("wait 3");
        Assert.Equal(0, line.GetComponent<Image>().color.a);
        game.Run("wait 8.5");
        Assert.True(number.GetComponent<Image>().color.a >= 1);
    }

    /// <summary>
    /// A later launch with 3 coins starts the intro from nothing at 0.2 s, with fill 0 and icon
    /// scale 0, and has StarSet filled by 5.2 s. The coins stay at 3 and no finger appears.
    /// </summary>
    [Fact]
    public void LaterLaunchPlaysTheIntro()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1), ("Coin", 3))).Start();
        game.Run("wait 0.2");
        Assert.Equal(0, Game.Find<Image>("One").fillAmount);
        Assert.Equal(Vector3.zero, Game.Find<Image>("Icon1").rectTransform.localScale);
        game.Run("wait 5");
        Assert.Equal(1, Game.Find<Image>("StarSet").fillAmount);
        Assert.Equal(3, PlayerPrefs.GetInt("Coin"));
        Assert.False(Game.Find<GameObjReset>("TouchObj").gameObject.activeSelf);
    }

    /// <summary>
    /// One back press slides FinishPanel to y 0 within 0.6 s, and a second press quits. In a
    /// separate run, 3.2 s after the first press the panel is back at −700 and a further press does
    /// not quit.
    /// </summary>
    [Fact]
    public void BackKeyShowsTheExitPanelThenQuits()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1))).Start();
        game.Run("wait 0.5", "back", "wait 0.6");
        RectTransform panel = Game.Find<Image>("FinishPanel").rectTransform;
        Assert.Equal(0, panel.anchoredPosition.y, 1);
        Assert.False(Application.isQuitting);
        game.Run("back");
        Assert.True(Application.isQuitting);

        using Game late = new Game(g => g.Prefs(("FirstStart", 1))).Start();
        late.Run("wait 0.5", "back", "wait 3.2");
        Assert.Equal(-700, Game.Find<Image>("FinishPanel").rectTransform.anchoredPosition.y, 1);
        late.Run("back");
        Assert.False(Application.isQuitting);
    }

    /// <summary>
    /// Opening options places BgmBtn at y −60 and AchievementBtn at −300 at full scale, shows the
    /// coin view instead of the score board and sets the option_on sprite. Closing returns BgmBtn
    /// to y 0 at scale 0 and alpha 0 and swaps the two views back.
    /// </summary>
    [Fact]
    public void OptionsOpenAndCloseWithScoreAndCoinViews()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1))).Start();
        game.Run("wait 0.5", "click OptionBtn", "wait 1.2");
        Assert.Equal(-60, Game.Find<Button>("BgmBtn").transform.localPosition.y, 1);
        Assert.Equal(-300, Game.Find<Button>("AchievementBtn").transform.localPosition.y, 1);
        Assert.Equal(Vector3.one, Game.Find<Button>("AchievementBtn").transform.localScale);
        Assert.Equal(Vector3.one, Game.Find<CoinView>("CoinView").transform.localScale);
        Assert.Equal(Vector3.zero, Game.Find<ScoreBoard>("ScoreBoard").transform.localScale);
        Assert.Equal("option_on", Game.Find<Image>("OptionBtn").sprite.name);

        game.Run("click OptionBtn", "wait 1.2");
        Assert.Equal(0, Game.Find<Button>("BgmBtn").transform.localPosition.y, 1);
        Assert.Equal(Vector3.zero, Game.Find<Button>("BgmBtn").transform.localScale);
        Assert.Equal(0, Game.Find<Image>("BgmBtn").color.a, 2);
        Assert.Equal(Vector3.zero, Game.Find<CoinView>("CoinView").transform.localScale);
        Assert.Equal(Vector3.one, Game.Find<ScoreBoard>("ScoreBoard").transform.localScale);
    }

    /// <summary>
    /// BgmBtn sets BgmMode 1, BgmVolume 0 and a music volume of 0, but keeps the Main clip loaded.
    /// SoundBtn sets SoundMode 1 and an effect volume of 0. Clicking both again restores both
    /// volumes to 1.
    /// </summary>
    [Fact]
    public void BgmAndSoundTogglesSwitchPrefsAndVolumes()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1))).Start();
        game.Run("wait 0.5", "click OptionBtn", "wait 1", "click BgmBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("BgmMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("BgmVolume"));
        Assert.Equal(0, SoundManager.GetInstance.bgmVolume);
        Assert.Equal("bgm_off", Game.Find<Image>("BgmBtn").sprite.name);
        Assert.Equal("bgm_Main", SoundManager.GetInstance.GetComponent<AudioSource>().clip.name);

        game.Run("click SoundBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundMode"));
        Assert.Equal(0, SoundManager.GetInstance.eftVolume);
        Assert.Equal("sound_off", Game.Find<Image>("SoundBtn").sprite.name);

        game.Run("click BgmBtn", "click SoundBtn");
        Assert.Equal(1, SoundManager.GetInstance.bgmVolume);
        Assert.Equal(1, SoundManager.GetInstance.eftVolume);
        Assert.Equal("sound_on", Game.Find<Image>("SoundBtn").sprite.name);
    }

    /// <summary>
    /// While the store stub answers unpaid, the purchase is logged and changes nothing, and the
    /// banner stays. Once the stub answers paid, the same click sets AdOff, swaps the sprite and
    /// hides the banner.
    /// </summary>
    [Fact]
    public void NoAdsPurchaseChangesNothingUnpaidAndTurnsAdsOffPaid()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1))).Start();
        game.Run("wait 0.5", "click OptionBtn", "wait 1", "click NoAdsBtn");
        Assert.Contains("no_ads: unpaid", game.Log);
        Assert.False(PlayerPrefs.HasKey("AdOff"));
        Assert.Equal("ad_on", Game.Find<Image>("NoAdsBtn").sprite.name);
        Assert.True(Services.Ads.BannerShown);

        Services.Store.AnswerPaidForTest(true);
        game.Run("click NoAdsBtn");
        Assert.True(PlayerPrefs.HasKey("AdOff"));
        Assert.Equal("ad_off", Game.Find<Image>("NoAdsBtn").sprite.name);
        Assert.False(Services.Ads.BannerShown);
    }

    /// <summary>
    /// Leaderboard and achievements only log that their platform panel was shown. The shop opens a
    /// panel that ShopCloseBtn hides again.
    /// </summary>
    [Fact]
    public void LeaderboardAchievementsAndShopButtonsOpenTheirPanels()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1))).Start();
        game.Run("wait 0.5", "click OptionBtn", "wait 1", "click LeaderboardBtn", "click AchievementBtn", "click ShopBtn");
        Assert.Contains("[platform] leaderboard panel shown", game.Log);
        Assert.Contains("[platform] achievement panel shown", game.Log);
        Assert.True(Game.Find<Image>("ShopPanel").gameObject.activeSelf);
        game.Run("click ShopCloseBtn");
        Assert.False(Game.Find<Image>("ShopPanel").gameObject.activeSelf);
    }

    /// <summary>
    /// Coin 42 draws two digit objects with sprites coin_2 and coin_4, and no third. Score 4523
    /// draws four digits, with 4 in the thousands place and 3 in the ones. PlusCoinAni(40) spawns a
    /// Plus40 clone with an Amount child, which is gone by 3 s.
    /// </summary>
    [Fact]
    public void CoinAndScoreViewsShowTheirDigits()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1), ("Coin", 42), ("Score", 4523))).Start();
        game.Run("wait 0.5");
        string screen = game.Screen();
        Assert.Contains("CoinView/Num0 ", screen);
        Assert.Contains("sprite=coin_2", screen);
        Assert.Contains("sprite=coin_4", screen);
        Assert.DoesNotContain("CoinView/Num2 ", screen);
        Assert.Contains("ScoreBoard/Num3 ", screen);
        Assert.DoesNotContain("ScoreBoard/Num4 ", screen);
        Assert.Equal("score_4", Game.Find<ScoreBoard>("ScoreBoard").num1000Img.sprite.name);
        Assert.Equal("score_3", Game.Find<ScoreBoard>("ScoreBoard").num1Img.sprite.name);

        CoinView coins = Game.Find<CoinView>("CoinView");
        coins.PlusCoinAni(40);
        game.Run("wait 1");
        Assert.Contains("CoinView/Plus40(Clone)/Amount", game.Screen());
        game.Run("wait 2");
        Assert.DoesNotContain("Plus40(Clone)", game.Screen());
    }
}
