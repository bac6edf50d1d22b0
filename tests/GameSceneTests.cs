/*
 * Drives the Game scene through the test harness by replaying scripted input and checking the
 * resulting board state, prefs and objects. ToBoard writes prefs, starts the title scene and
 * clicks through a difficulty, its first chapter and a stage. Board looks up the live GameManager
 * on each access. At projects a tile's current world position to screen coordinates, and Cells and
 * Draw turn a digit string into finger moves. Saved reads back the path string the game stored for
 * the open stage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Game scene: the board, drawing, save and replay, restart and leave, zoom and pan,
/// the tutorials.</summary>
public class GameSceneTests
{
    /// <summary>A later launch that opens a stage from its chapter's stage line; the intro runs
    /// unless skipped.</summary>
    internal static Game ToBoard(string level, string stage, bool skip = true, params (string, object)[] prefs)
    {
        // FirstStart 3 is written first and the extra prefs after it, in order. A test that passes
        // ("FirstStart", 2) therefore overrides it, as the pointer tutorial test does.
        Game game = new Game(g => g.Prefs(new[] { ("FirstStart", (object)3) }.Concat(prefs).ToArray())).Start();
        // The chapter name is built from the difficulty button name, for example "EasyBtn" becomes
        // "EasyChapter1", so only a difficulty's first chapter can be reached this way.
        string chapter = level.Replace("Btn", "Chapter1");
        game.Run("wait 0.5", "click " + level, "wait 1", "click " + chapter, "wait 1", "click " + stage, "wait 0.2");
        // Clicking SkipBtn ends the intro at once. With skip false the caller sees the board
        // mid-intro, or waits it out as the replay test does.
        if (skip)
            game.Run("click SkipBtn", "wait 0.5");
        return game;
    }

    /// <summary>
    /// The GameManager is found by name on every access, so after a scene reload it returns the new
    /// board. A GameManager cached in a local only stays valid within one scene.
    /// </summary>
    internal static GameManager Board { get { return Game.Find<GameManager>("GameManager"); } }

    /// <summary>The screen point over a tile, wherever the board is.</summary>
    internal static string At(int x, int y)
    {
        // The tile object's position is read at call time, so the point follows any zoom or pan of
        // the board. The coordinates are truncated to whole pixels to fit the "x y" form that the
        // down and move commands take.
        Vector3 p = Camera.main.WorldToScreenPoint(Board.tileObjSet[x, y].transform.position);
        return ((int)p.x) + " " + ((int)p.y);
    }

    /// <summary>Cells from the start cell along digits of the save format (1 left, 2 right, 3 up,
    /// 4 down).</summary>
    internal static List<(int x, int y)> Cells(int x, int y, string digits)
    {
        // The start cell is always the first entry. Each digit moves one cell: 1 is x−1, 2 is x+1,
        // 3 is y+1 and 4 is y−1. A '0' adds nothing, which lets a saved string's leading 0 pass
        // through. For example, Cells(3, 0, "2333") gives (3,0), (4,0), (4,1), (4,2), (4,3).
        List<(int, int)> cells = new List<(int, int)> { (x, y) };
        foreach (char d in digits)
        {
            if (d == '1') x--; else if (d == '2') x++; else if (d == '3') y++; else if (d == '4') y--;
            if (d != '0')
                cells.Add((x, y));
        }
        return cells;
    }

    /// <summary>Draws the given steps from the start cell with one finger and lifts it.</summary>
    internal static void Draw(Game game, string digits, bool lift = true)
    {
        // The path always starts at the board's start cell, so the digits describe steps only and
        // need no leading 0.
        List<(int x, int y)> cells = Cells(Board.startX, Board.startY, digits);
        game.Run("down " + At(cells[0].x, cells[0].y));
        foreach ((int x, int y) in cells.Skip(1))
            game.Run("move " + At(x, y));
        // With lift false the finger stays down, so a test can keep sending moves to the same
        // stroke. The short wait after "up" gives the release a frame to be handled before the
        // save is read.
        if (lift)
            game.Run("up", "wait 0.1");
    }

    /// <summary>
    /// The key is "Save_" plus the board's key, for example "Save_1001" for the first easy stage.
    /// </summary>
    static string Saved { get { return PlayerPrefs.GetString("Save_" + Board.key); } }

    /// <summary>
    /// Opening a stage with 15 coins in prefs still leaves exactly 15.
    /// </summary>
    [Fact]
    public void OpeningABoardLeavesTheCoinsAsTheyWere()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", prefs: ("Coin", 15));
        Assert.Equal(15, PlayerPrefs.GetInt("Coin"));
    }

    /// <summary>
    /// Stage 1001 is a 5×5 board. Each active tile's answer colour must equal its atlas pixel, the
    /// inactive tiles must be exactly (1,3) and (3,1), and every tile ends at scale 0.2. Once the
    /// intro is skipped, SkipBtn and NoTouchPanel are hidden.
    /// </summary>
    [Fact]
    public void BoardOfTheStageMatchesItsAtlasRegion()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        GameManager gm = Board;
        Assert.Equal((5, 5), (gm.width, gm.height));
        Texture2D atlas = DataBase.GetInstance.normalMapAtlas;
        DataBase.MapData map = DataBase.GetInstance.mapData["1001"];
        List<(int, int)> holes = new List<(int, int)>();
        for (int i = 0; i < 5; i++)
            for (int j = 0; j < 5; j++)
            {
                // The region's yPos counts down from the atlas top, while texture rows count up
                // from the bottom. Row j is therefore read at atlas.height − yPos − 5 + j, so j =
                // 0 is the region's bottom row of the five.
                Color c = atlas.GetPixel(map.xPos + i, atlas.height - map.yPos - 5 + j);
                if (!gm.tileInfoSet[i, j].active)
                    holes.Add((i, j));
                else
                    Assert.Equal(c, gm.tileInfoSet[i, j].answerColor);
                Assert.Equal(0.2f, gm.tileObjSet[i, j].transform.localScale.x, 3);
            }
        Assert.Equal(new[] { (1, 3), (3, 1) }, holes);
        Assert.False(Game.Find<Button>("SkipBtn").gameObject.activeSelf);
        Assert.False(Game.Find<Image>("NoTouchPanel").gameObject.activeSelf);
    }

    /// <summary>
    /// Right after the stage opens, tile (9,9) of the 10-wide board is still below scale 0.05 and
    /// NoTouchPanel blocks input. One SkipBtn click, with no wait, jumps the tile to its final 0.1
    /// scale and hides the panel. That is half the 0.2 scale the 5-wide board uses.
    /// </summary>
    [Fact]
    public void IntroGrowsTheTilesUntilSkipped()
    {
        using Game game = ToBoard("NormalBtn", "Stage2Btn0", skip: false);
        GameManager gm = Board;
        Assert.True(gm.tileObjSet[9, 9].transform.localScale.x < 0.05f);
        Assert.True(Game.Find<Image>("NoTouchPanel").gameObject.activeSelf);
        game.Run("click SkipBtn");
        Assert.Equal(0.1f, gm.tileObjSet[9, 9].transform.localScale.x, 3);
        Assert.False(Game.Find<Image>("NoTouchPanel").gameObject.activeSelf);
    }

    /// <summary>
    /// Drawing "2333" from start (3,0) gives five cells. The save is "02333": a leading 0 and then
    /// the steps. The score display shows ones 5 and tens 0. Leaving to the List scene and
    /// reopening the stage rebuilds the same five cells after 5 s, with one Pointer clone for each
    /// cell.
    /// </summary>
    [Fact]
    public void DrawnPathIsSavedOnReleaseAndReplayedOnReopening()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", prefs: ("Score", 100));
        Draw(game, "2333");
        Assert.Equal(5, Board.posList.Count);
        Assert.Equal("02333", Saved);
        Assert.Equal("score_5", Board.scoreBoard1.num1Img.sprite.name);
        Assert.Equal("score_0", Board.scoreBoard1.num10Img.sprite.name);

        game.Run("click ListBtn", "wait 1");
        Assert.Equal("List", Engine.SceneName);
        Assert.True(Game.Find<Transform>("StageLine1").gameObject.activeInHierarchy);
        game.Run("click Stage1Btn0", "wait 5");
        Assert.Equal(new[] { (3, 0), (4, 0), (4, 1), (4, 2), (4, 3) }, Board.posList.Select(p => (p.xPos, p.yPos)));
        Assert.Equal(5, Engine.Objects.Count(g => g.name == "Pointer(Clone)"));
    }

    /// <summary>
    /// From (3,0) the finger reaches (4,1). A move into the hole (3,1) is refused, so three cells
    /// remain. Moves through (4,2), (3,2), (2,2), (2,1) and (2,0) are accepted, but the move onto
    /// the start cell (3,0), already filled, is refused, leaving eight cells. Moving back to (2,1),
    /// the cell before the last, undoes (2,0) and resets its ClossNum to 0. The save "0233114"
    /// traces (4,0), (4,1), (4,2), (3,2), (2,2), (2,1).
    /// </summary>
    [Fact]
    public void StepsIntoHolesOrFilledTilesAreRefusedAndGoingBackUndoes()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        Draw(game, "23", lift: false);
        game.Run("move " + At(3, 1));
        Assert.Equal(3, Board.posList.Count);
        game.Run("move " + At(4, 2), "move " + At(3, 2), "move " + At(2, 2), "move " + At(2, 1), "move " + At(2, 0), "move " + At(3, 0));
        Assert.Equal(new[] { (3, 0), (4, 0), (4, 1), (4, 2), (3, 2), (2, 2), (2, 1), (2, 0) }, Board.posList.Select(p => (p.xPos, p.yPos)));
        game.Run("move " + At(2, 1));
        Assert.Equal(7, Board.posList.Count);
        Assert.Equal(0, Board.tileInfoSet[2, 0].ClossNum);
        Assert.True(Board.tileInfoSet[2, 1].downOn);
        game.Run("up", "wait 0.1");
        Assert.Equal("0233114", Saved);
    }

    /// <summary>
    /// "23333" fills (3,0) to (4,4), six cells. A quick tap on (4,1) cuts the path to (3,0), (4,0),
    /// (4,1) and removes the extra pointers. A 0.5 s hold on (4,0) leaves the path at three cells.
    /// A quick tap on the start cell empties the path and removes every pointer.
    /// </summary>
    [Fact]
    public void QuickTapOnAnEarlierTileCutsThePathBack()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        Draw(game, "23333");
        game.Run("down " + At(4, 1), "up", "wait 0.1");
        Assert.Equal(3, Board.posList.Count);
        Assert.Equal(3, Engine.Objects.Count(g => g.name == "Pointer(Clone)"));
        game.Run("down " + At(4, 0), "wait 0.5", "up", "wait 0.1");
        Assert.Equal(3, Board.posList.Count);
        game.Run("down " + At(3, 0), "up", "wait 0.1");
        Assert.Empty(Board.posList);
        Assert.Equal(0, Engine.Objects.Count(g => g.name == "Pointer(Clone)"));
    }

    /// <summary>
    /// A "1001" pref marks the stage cleared. Drawing the path then leaves the shown score at 100
    /// (ones 0, hundreds 1). RestartBtn reloads the Game scene, deletes Save_1001 and starts with
    /// an empty path.
    /// </summary>
    [Fact]
    public void ClearedStageKeepsItsScoreShownAndRestartClearsTheSave()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", prefs: new (string, object)[] { ("1001", 1), ("Score", 100) });
        Draw(game, "2333");
        Assert.Equal("score_0", Board.scoreBoard1.num1Img.sprite.name);
        Assert.Equal("score_1", Board.scoreBoard1.num100Img.sprite.name);
        game.Run("click RestartBtn", "wait 5");
        Assert.Equal("Game", Engine.SceneName);
        Assert.False(PlayerPrefs.HasKey("Save_1001"));
        Assert.Empty(Board.posList);
    }

    /// <summary>
    /// The first back press only closes the options and the scene stays Game. The second leaves for
    /// the List scene with the chapter's stage line open.
    /// </summary>
    [Fact]
    public void BackKeyClosesOptionsFirstThenLeavesForTheStageView()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0");
        game.Run("click OptionBtn", "wait 1", "back", "wait 1");
        Assert.Equal("Game", Engine.SceneName);
        Assert.False(Board.optionManager.optionOn);
        game.Run("back", "wait 1");
        Assert.Equal("List", Engine.SceneName);
        Assert.True(Game.Find<Transform>("StageLine1").gameObject.activeInHierarchy);
    }

    /// <summary>
    /// The first hard stage shows ZoomTutorial. A pinch from 200 px to 400 px apart leaves the
    /// scale at 1; widening to 1000 px reaches 2.2. A second pinch from 1000 px to 2000 px stops at
    /// 3. While zoomed, a drag that starts on tile (7,7) pans the board to (0.54, 0.88). A further
    /// drag from screen centre ends at (1, 1, 0). Neither drag adds a path cell. After 1 s the
    /// tutorial hides and its pref is set.
    /// </summary>
    [Fact]
    public void WideBoardShowsTheZoomTutorialOncePinchZoomsAndDragPansWithinTheClamp()
    {
        using Game game = ToBoard("HardBtn", "Stage3Btn0");
        Assert.True(Game.Find<TutorialObj>("ZoomTutorial").gameObject.activeSelf);
        Transform board = Board.gameBoard.transform;
        game.Run("down 440 1056 640 1056", "move 340 1056 740 1056");
        Assert.Equal(1, board.localScale.x);
        game.Run("move 240 1056 840 1056", "move 40 1056 1040 1056");
        Assert.Equal(2.2f, board.localScale.x, 2);
        game.Run("up", "wait 0.1");
        game.Run("down 40 1056 1040 1056", "move 0 1056 2000 1056", "up", "wait 0.1");
        Assert.Equal(3, board.localScale.x);
        game.Run("down " + At(7, 7), "move 1000 1800", "move 1060 1900", "up", "wait 0.1");
        Assert.Equal((0.54, 0.88), (System.Math.Round(board.localPosition.x, 2), System.Math.Round(board.localPosition.y, 2)));
        game.Run("down 540 1200", "move 1000 1800", "up", "wait 0.1");
        Assert.Equal(new Vector3(1, 1, 0), board.localPosition);
        Assert.Empty(Board.posList);
        game.Run("wait 1");
        Assert.False(Game.Find<TutorialObj>("ZoomTutorial").gameObject.activeSelf);
        Assert.True(PlayerPrefs.HasKey("ZoomTutorial"));
    }

    /// <summary>
    /// With FirstStart 2, the fifth stage of the first easy chapter shows the pointer at full alpha
    /// and advances FirstStart to 3. Drawing a single step fades the pointer to alpha 0 within 1 s.
    /// </summary>
    [Fact]
    public void PointerTutorialShowsOnStageFiveOfTheFirstLaunchAndFadesWithAPath()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn4", prefs: ("FirstStart", 2));
        TutorialPointer pointer = Game.Find<TutorialPointer>("TutorialPointer");
        game.Run("wait 1");
        Assert.True(pointer.gameObject.activeSelf);
        Assert.Equal(1, pointer.myImg.color.a, 2);
        Assert.Equal(3, PlayerPrefs.GetInt("FirstStart"));
        Draw(game, "2");
        game.Run("wait 1");
        Assert.Equal(0, pointer.myImg.color.a, 2);
    }

    /// <summary>
    /// The saved "03233" starts at (3,0). Its first step, 3, targets the hole (3,1) and is refused.
    /// The remaining 2, 3, 3 then apply from (3,0), giving (4,0), (4,1), (4,2). The 5 s wait covers
    /// the unskipped intro and the replay.
    /// </summary>
    [Fact]
    public void ReplaySkipsASavedStepThatIsRefused()
    {
        using Game game = ToBoard("EasyBtn", "Stage1Btn0", skip: false, prefs: ("Save_1001", "03233"));
        game.Run("wait 5");
        Assert.Equal(new[] { (3, 0), (4, 0), (4, 1), (4, 2) }, Board.posList.Select(p => (p.xPos, p.yPos)));
    }

    /// <summary>
    /// With leftOn and downOn false, the tile refuses entry moving RIGHT or UP and refuses exit
    /// moving DOWN. It still allows entry moving LEFT and exit moving UP. With clossNumMax 2, fill
    /// is true only once ClossNum reaches 2 and turns false again when ClossNum drops to 1.
    /// </summary>
    [Fact]
    public void TileSidesGateEntryAndExitAndCrossingsFillIt()
    {
        using Game game = new Game();
        TileInfo tile = new GameObject("Tile").AddComponent<TileInfo>();
        tile.clossNumMax = 2;
        tile.leftOn = false;
        tile.downOn = false;
        Assert.False(tile.PossibleIn(GameManager.DIRECTION.RIGHT));
        Assert.True(tile.PossibleIn(GameManager.DIRECTION.LEFT));
        Assert.False(tile.PossibleIn(GameManager.DIRECTION.UP));
        Assert.False(tile.PossibleOut(GameManager.DIRECTION.DOWN));
        Assert.True(tile.PossibleOut(GameManager.DIRECTION.UP));
        tile.ClossNum++;
        Assert.False(tile.fill);
        tile.ClossNum++;
        Assert.True(tile.fill);
        tile.ClossNum--;
        Assert.False(tile.fill);
    }
}
