/*
 * Checks the List scene by starting at the title and clicking a difficulty button in a fresh Game
 * built from the given prefs. Active and StarAlphas read object state found by name through the
 * harness. The tests cover which panel, stage line and stage buttons show, and how stage-clear
 * prefs map to stars, clear images and clear prefs. They also check navigation back to the title,
 * prompts driven by prefs, and scroll offsets kept across a stage visit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The List scene: difficulty panels, chapters, stage lines and their buttons.</summary>
public class ListSceneTests
{
    /// <summary>A later launch (FirstStart 3 unless given) that goes from the title to a
    /// difficulty's list.</summary>
    static Game ToList(string button, params (string, object)[] prefs)
    {
        // FirstStart 3 is written before the extra prefs, so a test can override it, as the
        // rate-popup test does with 1.
        Game game = new Game(g => g.Prefs(new[] { ("FirstStart", (object)3) }.Concat(prefs).ToArray())).Start();
        game.Run("wait 0.5", "click " + button, "wait 1");
        return game;
    }

    /// <summary>
    /// This uses activeInHierarchy, so an object under a hidden parent counts as inactive even when
    /// it is active itself.
    /// </summary>
    static bool Active(string name) { return Game.Find<Transform>(name).gameObject.activeInHierarchy; }

    /// <summary>
    /// Returns one alpha per star of the first easy chapter, in starImgSet order. The tests expect
    /// five, index i matching stage 100(i+1).
    /// </summary>
    static float[] StarAlphas() { return Game.Find<ConstellationInfo>("EasyChapter1").starImgSet.Select(s => s.color.a).ToArray(); }

    [Fact]
    public void DifficultyButtonsOpenTheirPanelAndRecordTheStart()
    {
        // Each difficulty runs in its own Game, disposed at the end of each loop pass. Exactly one
        // of the three panels must be active, its "N_Start" pref must be set and the List music
        // must be playing.
        foreach ((string button, string panel, string key) in new[] { ("EasyBtn", "EasyPanel", "1_Start"), ("NormalBtn", "NormalPanel", "2_Start"), ("HardBtn", "HardPanel", "3_Start") })
        {
            using Game game = ToList(button);
            Assert.Equal("List", Engine.SceneName);
            Assert.Equal(new[] { panel }, new[] { "EasyPanel", "NormalPanel", "HardPanel" }.Where(Active));
            Assert.True(PlayerPrefs.HasKey(key));
            Assert.Equal("bgm_List", SoundManager.GetInstance.GetComponent<AudioSource>().clip.name);
        }
    }

    /// <summary>
    /// Uncleared stages show stars at alpha 0.3 and cleared ones at 1. With "1002" and "1004" set,
    /// indexes 1 and 3 are full. The chapter clear image and the "1_1_Clr" pref appear only in the
    /// case where all of 1001–1005 are set.
    /// </summary>
    [Fact]
    public void ChaptersShowTheirClearedStages()
    {
        using (Game none = ToList("EasyBtn"))
            Assert.All(StarAlphas(), a => Assert.Equal(0.3f, a, 2));
        using (Game some = ToList("EasyBtn", ("1002", 1), ("1004", 1)))
        {
            Assert.Equal(new[] { 0.3f, 1f, 0.3f, 1f, 0.3f }, StarAlphas());
            Assert.False(Game.Find<ConstellationInfo>("EasyChapter1").clearImg.activeSelf);
            Assert.False(PlayerPrefs.HasKey("1_1_Clr"));
        }
        using (Game all = ToList("EasyBtn", ("1001", 1), ("1002", 1), ("1003", 1), ("1004", 1), ("1005", 1)))
        {
            Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f }, StarAlphas());
            Assert.True(Game.Find<ConstellationInfo>("EasyChapter1").clearImg.activeSelf);
            Assert.True(PlayerPrefs.HasKey("1_1_Clr"));
        }
    }

    /// <summary>
    /// With only "1003" cleared, Stage1Btn2 shows the star sprite and clear image, Stage1Btn0 shows
    /// the dot, and clearNum is 1. The chapter-clear panel stays hidden. Easy chapter 1 shows
    /// exactly buttons 0–4; hard chapter 1 shows only Stage3Btn0.
    /// </summary>
    [Fact]
    public void ChapterClickOpensItsStageLineAndHidesSurplusButtons()
    {
        using Game game = ToList("EasyBtn", ("1003", 1));
        game.Run("click EasyChapter1", "wait 1");
        Assert.True(Active("StageLine1"));
        Assert.False(Active("StageLine2"));
        Assert.False(Active("ListPanel"));
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "Stage1Btn" + i), Engine.Objects.Where(g => g.name.StartsWith("Stage1Btn") && g.activeInHierarchy).Select(g => g.name));
        Assert.Equal("stage_star", Game.Find<StageBtn>("Stage1Btn2").stageImg.sprite.name);
        Assert.Equal("stage_dot", Game.Find<StageBtn>("Stage1Btn0").stageImg.sprite.name);
        Assert.True(Game.Find<StageBtn>("Stage1Btn2").clearImg.activeSelf);
        Assert.False(Game.Find<StageBtn>("Stage1Btn0").clearImg.activeSelf);
        Assert.Equal(1, Game.Find<ListManager>("ListManager").clearNum);
        Assert.False(Active("ChapterClearPanel"));

        using Game hard = ToList("HardBtn");
        hard.Run("click HardChapter1", "wait 1");
        Assert.True(Active("StageLine3"));
        Assert.Equal(new[] { "Stage3Btn0" }, Engine.Objects.Where(g => g.name.StartsWith("Stage3Btn") && g.activeInHierarchy).Select(g => g.name));
    }

    /// <summary>
    /// Back from the stage line returns to the easy panel and clears stagePanelOn. BackBtn then
    /// returns to Main with its intro already complete, with One fully filled and Moon at (0, 260),
    /// and exactly one DataBase object in the scene.
    /// </summary>
    [Fact]
    public void BackGoesFromStagesToTheListAndFromTheListToTheTitle()
    {
        using Game game = ToList("EasyBtn");
        game.Run("click EasyChapter1", "wait 1", "back", "wait 1");
        Assert.True(Active("EasyPanel"));
        Assert.False(Active("StagePanel"));
        Assert.False(DataBase.GetInstance.stagePanelOn);

        game.Run("click BackBtn", "wait 0.5");
        Assert.Equal("Main", Engine.SceneName);
        Assert.Equal(1, Game.Find<Image>("One").fillAmount);
        Vector2 moon = Game.Find<Image>("Moon").rectTransform.anchoredPosition;
        Assert.Equal((0f, 260f), (moon.x, moon.y));
        Assert.Single(Engine.Objects, g => g.GetComponent<DataBase>() != null);
    }

    /// <summary>
    /// With ClearCount 25 and FirstStart 1, the rate popup, the TouchObj finger and the ad block
    /// panel show, and FirstStart advances to 2. Opening a chapter swaps TouchObj for
    /// StageTouchObj. With ClearCount 26 and AdOff set, none of the three show.
    /// </summary>
    [Fact]
    public void RatePopupFingerAndAdBlockPanelFollowThePrefs()
    {
        using (Game game = ToList("EasyBtn", ("ClearCount", 25), ("FirstStart", 1)))
        {
            Assert.True(Active("RatePopup"));
            Assert.True(Active("TouchObj"));
            Assert.True(Active("AdBlockPanel"));
            Assert.Equal(2, PlayerPrefs.GetInt("FirstStart"));
            game.Run("click EasyChapter1", "wait 1");
            Assert.True(Active("StageTouchObj"));
            Assert.False(Active("TouchObj"));
        }
        using (Game game = ToList("EasyBtn", ("ClearCount", 26), ("AdOff", 1)))
        {
            Assert.False(Active("RatePopup"));
            Assert.False(Active("TouchObj"));
            Assert.False(Active("AdBlockPanel"));
        }
    }

    /// <summary>
    /// Scroll offsets are set by hand before the visit. Stage2Btn1 opens stage "2002", number 2, on
    /// a 10-wide board. ListBtn returns to StageLine2 scrolled to −420, and BackBtn returns to the
    /// normal panel scrolled to 300.
    /// </summary>
    [Fact]
    public void StageClickOpensTheBoardAndTheListButtonComesBackToTheStageAndListScroll()
    {
        using Game game = ToList("NormalBtn");
        Game.Find<ListManager>("ListManager").normalListScroll.anchoredPosition = new Vector2(0, 300);
        game.Run("click NormalChapter1", "wait 1");
        Game.Find<ListManager>("ListManager").line2Scroll.anchoredPosition = new Vector2(0, -420);
        game.Run("click Stage2Btn1", "wait 1");
        Assert.Equal("Game", Engine.SceneName);
        Assert.Equal("2002", DataBase.GetInstance.curStage);
        Assert.Equal(2, DataBase.GetInstance.curStageNum);
        Assert.Equal(10, Game.Find<GameManager>("GameManager").width);

        game.Run("wait 1", "click ListBtn", "wait 1");
        Assert.Equal("List", Engine.SceneName);
        Assert.True(Active("StageLine2"));
        Assert.Equal(-420, Game.Find<ListManager>("ListManager").line2Scroll.anchoredPosition.y, 1);
        game.Run("click BackBtn", "wait 1");
        Assert.True(Active("NormalPanel"));
        Assert.Equal(300, Game.Find<ListManager>("ListManager").normalListScroll.anchoredPosition.y, 1);
    }
}
