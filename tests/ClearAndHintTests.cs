/*
 * Plays stages through the helpers imported from GameSceneTests (ToBoard, Draw, At, Cells, Board)
 * and checks prefs, the host's log of service calls and UI state after a clear or a hint. Stages
 * are cleared by passing the stored hint string without its first digit to Draw. ShowAd and
 * GoogleAchievementsSetting are private on GameUIManager, so two tests reach them by reflection to
 * test their thresholds directly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameSceneTests;

/// <summary>Clearing a stage (score, leaderboard, cloud, success panel, achievements, ads) and the
/// hint button.</summary>
public class ClearAndHintTests
{
    /// <summary>
    /// The current map's hint digits; callers drop the first digit, the start step, before drawing.
    /// </summary>
    static string Hint { get { return DataBase.GetInstance.hintData[Board.key.ToString()].hintArr; } }

    /// <summary>
    /// The null-conditionals with == true skip objects that have no renderer or no sprite.
    /// </summary>
    static int Pointers(string sprite) { return Engine.Objects.Count(g => g.GetComponent<SpriteRenderer>()?.sprite?.name.StartsWith(sprite) == true); }

    [Fact]
    public void FirstClearScoresRecolorsAndShowsTheSuccessPanelAndAReplayScoresNothing()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", prefs: ("Score", 480));
        Draw(game, Hint.Substring(1));
        game.Run("wait 4");
        Assert.True(PlayerPrefs.HasKey("1001"));
        // 480 rises to 503, crossing the 500 achievement threshold but not the 2000 one.
        Assert.Equal(503, PlayerPrefs.GetInt("Score"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClearCount"));
        Assert.False(PlayerPrefs.HasKey("Save_1001"));
        Assert.Contains("leaderboard LEADERBOARD_ID_SCORE score 503", game.Log);
        // Same key,value| format that DataBase.GameDataToString builds.
        Assert.Contains("cloud saved 1001,1|Score,503|FirstStart,3|", game.Log);
        Assert.Contains("achievement ACHIEVEMENT_ID_SCORE_500", game.Log);
        Assert.DoesNotContain("ACHIEVEMENT_ID_SCORE_2000", game.Log);
        Assert.DoesNotContain("interstitial", game.Log);
        Assert.Equal("Aries", Game.Find<UnityEngine.UI.Text>("ClueText").text);
        Assert.Equal(0.1f, Board.smallStarAnimation.aniSpeed);
        foreach (TileInfo tile in Board.tileInfoSet)
            Assert.Equal(tile.active ? tile.answerColor : Color.clear, tile.myImage.color);

        game.Run("click SuccessListBtn", "wait 1");
        Assert.True(Game.Find<StageBtn>("Stage1Btn0").clearImg.activeSelf);
        Assert.True(Game.Find<Transform>("ClearEft").gameObject.activeInHierarchy);
        game.Run("click Stage1Btn0", "wait 0.2", "click SkipBtn", "wait 0.5");
        Draw(game, Hint.Substring(1));
        game.Run("wait 4");
        // Replaying a cleared stage changes neither the score nor the clear count.
        Assert.Equal(503, PlayerPrefs.GetInt("Score"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClearCount"));
    }

    [Fact]
    public void ClearingTheLastStageOfAChapterShowsTheChapterClearPanelOnce()
    {
        using Game game = ToBoard("HardBtn", "Stage3Btn0");
        Draw(game, Hint.Substring(1));
        game.Run("wait 6", "click SuccessListBtn", "wait 1");
        Assert.True(Game.Find<Transform>("ChapterClearPanel").gameObject.activeSelf);
        Assert.True(PlayerPrefs.HasKey("3_1_Clr"));
        game.Run("click ChapterClearPanelCloseBtn", "click Stage3Btn0", "wait 1", "click ListBtn", "wait 1");
        // Returning to the list after closing it does not show the chapter panel again.
        Assert.False(Game.Find<Transform>("ChapterClearPanel").gameObject.activeSelf);
    }

    [Fact]
    public void InterstitialFollowsTheClearAndTimeCountsAndRestartsThem()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        MethodInfo showAd = typeof(GameUIManager).GetMethod("ShowAd", BindingFlags.Instance | BindingFlags.NonPublic);
        GameUIManager ui = Game.Find<GameUIManager>("GameUIManager");
        DataBase db = DataBase.GetInstance;
        // Shown for (6, 50), (3, 600) and (4, 100) but not for (5, 99) or (3, 599); counters reset
        // to (0, 0) only when an ad shows.
        foreach ((int clears, int seconds, bool shown) in new[] { (6, 50, true), (5, 99, false), (3, 600, true), (4, 100, true), (3, 599, false) })
        {
            db.adClearCount = clears;
            db.adTimeCount = seconds;
            // n occurrences split into n + 1 parts, so a larger count means a new ad was logged.
            int before = game.Log.Split("interstitial shown: clear").Length;
            showAd.Invoke(ui, null);
            Assert.Equal(shown, game.Log.Split("interstitial shown: clear").Length > before);
            Assert.Equal(shown ? (0, 0) : (clears, seconds), (db.adClearCount, db.adTimeCount));
        }
        PlayerPrefs.SetInt("AdOff", 1);
        db.adClearCount = 6;
        // With AdOff set nothing shows and the clear counter is left at 6.
        showAd.Invoke(ui, null);
        Assert.Equal(6, db.adClearCount);
    }

    [Fact]
    public void AchievementsArePostedForEveryThresholdReached()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", prefs: ("Score", 12000));
        typeof(GameUIManager).GetMethod("GoogleAchievementsSetting", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game.Find<GameUIManager>("GameUIManager"), null);
        // At 12000 all five thresholds are posted, highest first.
        Assert.Equal(new[] { "10000", "5000", "2000", "500", "1" },
            game.Log.Split('\n').Where(l => l.Contains("ACHIEVEMENT_ID_SCORE_")).Select(l => l.Substring(l.LastIndexOf('_') + 1)));
    }

    [Fact]
    public void BackKeyOnTheSuccessPanelGoesToTheStageViewOnceItsListButtonWorks()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        Draw(game, Hint.Substring(1));
        // A back press one second into the clear keeps the Game scene and its 23-cell path; the
        // later back press opens the List scene.
        game.Run("wait 1", "back", "wait 3", "down " + At(Board.startX, Board.startY), "up");
        Assert.Equal("Game", Engine.SceneName);
        Assert.Equal(23, Board.posList.Count);
        game.Run("back", "wait 1");
        Assert.Equal("List", Engine.SceneName);
        Assert.True(Game.Find<StageBtn>("Stage1Btn0").gameObject.activeInHierarchy);
    }

    [Fact]
    public void LockedHintShowsTheAdThenTheFirstHint()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        game.Run("wait 3", "click HintBtn", "wait 1");
        Assert.Contains("interstitial shown: hint", game.Log);
        Assert.True(PlayerPrefs.HasKey("1001_Hint"));
        // The first hint draws 7 cells, each with a hint pointer.
        Assert.Equal(7, Pointers("hint_"));
        Assert.Equal(7, Board.posList.Count);
        Assert.False(Game.Find<Transform>("HintLock").gameObject.activeSelf);
    }

    [Fact]
    public void FreeHintsGrowThreeTimesAndCutAWrongPathBack()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", prefs: ("AdOff", 1));
        game.Run("wait 3");
        // A one-step path from the start, which the first hint replaces with the start plus the
        // hint's first 6 steps.
        Draw(game, "1");
        game.Run("click HintBtn", "wait 1.5");
        Assert.DoesNotContain("interstitial", game.Log);
        Assert.Equal(Cells(3, 0, Hint.Substring(1, 6)), Board.posList.Select(p => (p.xPos, p.yPos)));
        // Each further hint adds 7 cells up to 21; the fourth press adds none and the counter
        // shows 0.
        foreach (int steps in new[] { 14, 21, 21 })
        {
            game.Run("click HintBtn", "wait 1.5");
            Assert.Equal(steps, Pointers("hint_"));
            Assert.Equal(steps, Board.posList.Count);
        }
        Assert.Equal("hint_num_0", Game.Find<UnityEngine.UI.Image>("HintNum").sprite.name);
    }

    [Fact]
    public void PaidNoAdsOnABoardHidesTheAdPanelAndUnlocksHints()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        game.Run("click OptionBtn", "wait 1", "click NoAdsBtn");
        Assert.True(Game.Find<Transform>("AdBlockPanel").gameObject.activeSelf);
        Assert.True(Game.Find<Transform>("HintLock").gameObject.activeSelf);

        // Makes the next purchase succeed; the first click without it left both panels shown.
        Services.Store.AnswerPaidForTest(true);
        game.Run("click NoAdsBtn");
        Assert.True(PlayerPrefs.HasKey("AdOff"));
        Assert.False(Services.Ads.BannerShown);
        Assert.False(Game.Find<Transform>("AdBlockPanel").gameObject.activeSelf);
        Assert.False(Game.Find<Transform>("HintLock").gameObject.activeSelf);
        Assert.Equal("ad_off", Game.Find<UnityEngine.UI.Image>("NoAdsBtn").sprite.name);
    }
}
