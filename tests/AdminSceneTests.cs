/*
 * Drives the Admin map tool through the host's text commands (wait, type, down/move/up, click) and
 * checks its path, dummy path, fail marks and the hint.xml it writes. Each test instance copies
 * every file under Resources into a fresh temp folder and points Application.dataPath there, and
 * Dispose restores the path and deletes the folder, so Finish writes land in the copy. The helpers
 * turn board cells into screen pixels through Camera.main and the loaded tiles, so they work only
 * after a map is on the board. Paths, holes and marks become "x,y" strings so that assertions
 * compare plain strings and arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameManager.DIRECTION;

/// <summary>The map tool (Admin) as its start command opens it, in the editor. Each test works on a
/// copy of src's Resources, so the shipped hint.xml never changes.</summary>
public class AdminSceneTests : IDisposable
{
    // Map 1002 is 5 x 5 with holes at (0,4), (2,1) and (4,4); this path crosses its 22 tiles.
    const string Full = "2,3 2,2 1,2 1,1 1,0 2,0 3,0 4,0 4,1 3,1 3,2 4,2 4,3 3,3 3,4 2,4 1,4 1,3 0,3 0,2 0,1 0,0";

    /// <summary>
    /// Read when the field is initialised, before the constructor swaps dataPath, so Dispose can
    /// put the real folder back.
    /// </summary>
    readonly string shipped = Application.dataPath;
    /// <summary>
    /// A GUID-named folder under the temp path, so each instance gets its own copy.
    /// </summary>
    readonly string copy = Path.Combine(Path.GetTempPath(), "admin-src-" + Guid.NewGuid().ToString("N"));

    public AdminSceneTests()
    {
        // Keeps each file's path relative to dataPath, e.g. <dataPath>/Resources/Xml/hint.xml
        // becomes <copy>/Resources/Xml/hint.xml, which is where HintFile looks.
        foreach (string file in Directory.GetFiles(Path.Combine(shipped, "Resources"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(copy, Path.GetRelativePath(shipped, file));
            // File.Copy does not create missing folders; CreateDirectory does nothing if the
            // folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            // No overwrite flag: this would throw on an existing target, which a fresh GUID folder
            // never holds.
            File.Copy(file, to);
        }
        // Swapped only after the whole copy is made, so the scene loads from the complete copy.
        Application.dataPath = copy;
    }

    public void Dispose()
    {
        Application.dataPath = shipped;
        // Recursive delete also removes whatever the test wrote into the copy.
        Directory.Delete(copy, true);
    }

    string HintFile { get { return Path.Combine(copy, "Resources", "Xml", "hint.xml"); } }

    /// <summary>
    /// Found again on every access instead of being cached across scene starts.
    /// </summary>
    static AdminManager Admin { get { return Game.Find<AdminManager>("AdminManager"); } }

    static Game On1002()
    {
        // The wait lets the scene's start-up run before the key is typed; typing into MapInput
        // loads that map.
        Game game = new Game().Start("Admin");
        game.Run("wait 0.2", "type MapInput 1002");
        return game;
    }

    static string At(int x, int y)
    {
        // The tile's world position through the main camera, cut to whole pixels for the pointer
        // commands.
        Vector3 p = Camera.main.WorldToScreenPoint(Admin.tileObjSet[x, y].transform.position);
        return ((int)p.x) + " " + ((int)p.y);
    }

    /// <summary>Presses the mouse on the first cell, moves it through the others and lifts it.</summary>
    static void Draw(Game game, string cells)
    {
        // Each cell is "x,y" with one digit per coordinate: [0] is x, [2] is y, so "3,2" gives x
        // 3, y 2 and coordinates must stay within 0–9.
        string[] c = cells.Split(' ');
        game.Run("down " + At(c[0][0] - '0', c[0][2] - '0'));
        // The loop also moves onto the first, already pressed cell, the same down-then-move
        // pattern the path test spells out.
        foreach (string cell in c)
            game.Run("move " + At(cell[0] - '0', cell[2] - '0'));
        game.Run("up");
    }

    /// <summary>
    /// A down and up on one tile with no move, which splits the path after that tile when the tile
    /// is already on it.
    /// </summary>
    static void Press(Game game, int x, int y) { game.Run("down " + At(x, y), "up"); }

    /// <summary>
    /// Same "x,y x,y" format that Draw takes, so a drawn string can be compared with posList
    /// directly.
    /// </summary>
    static string Cells(List<GameManager.PosSet> path) { return string.Join(" ", path.Select(p => p.xPos + "," + p.yPos)); }

    static string[] Holes()
    {
        List<string> holes = new List<string>();
        foreach (TileInfo t in Admin.tileInfoSet)
            if (!t.active)
                holes.Add(t.tileXpos + "," + t.tileYpos);
        // Sorted so that the result does not depend on the order tileInfoSet is walked.
        return holes.OrderBy(h => h).ToArray();
    }

    static GameObject[] Marks { get { return Engine.Objects.Where(g => g.name == "FailObj(Clone)").ToArray(); } }

    /// <summary>The cells under a fail mark.</summary>
    static string[] Marked()
    {
        List<string> cells = new List<string>();
        foreach (GameObject mark in Marks)
            foreach (TileInfo t in Admin.tileInfoSet)
                if (Vector2.Distance(mark.transform.position, t.transform.position) < 0.01f)
                    cells.Add(t.tileXpos + "," + t.tileYpos);
        return cells.OrderBy(c => c).ToArray();
    }

    /// <summary>
    /// Sorted map keys, used to check that a write neither adds nor removes a map entry.
    /// </summary>
    static string[] Keys(string file) { return XDocument.Load(file).Root.Elements("map").Select(m => (string)m.Attribute("key")).OrderBy(k => k).ToArray(); }

    static Color Tint(GameObject pointer) { return pointer.GetComponent<SpriteRenderer>().color; }

    static string SpriteName(GameObject pointer) { return pointer.GetComponent<SpriteRenderer>().sprite.name; }

    [Fact]
    public void StartsOnItsOwnKeyAndTypingAKeyLoadsThatMapAndItsTexts()
    {
        using Game game = new Game().Start("Admin");
        game.Run("wait 0.2");
        // With nothing typed the tool opens map 1001, whose holes are (1,3) and (3,1).
        Assert.Equal(1001, Admin.key);
        Assert.Equal(new[] { "1,3", "3,1" }, Holes());
        game.Run("type MapInput 1002");
        Assert.Equal(1002, Admin.key);
        Assert.Equal(new[] { "0,4", "2,1", "4,4" }, Holes());
        // Exactly 25 tile clones for the 5 x 5 map, so none of 1001's tiles are left over.
        Assert.Equal(25, Engine.Objects.Count(g => g.name == "Tile(Clone)"));
        Assert.Equal(new[] { "Name : 황소자리", "Size : 5", "Xpos : 6", "Ypos : 0", "Hint : Yes" },
            new[] { "MapNameText", "MapSizeText", "MapXposText", "MapYposText", "MapHintText" }.Select(n => Game.Find<Text>(n).text));
    }

    [Fact]
    public void AnUnknownKeyLeavesTheBoardAsItWas()
    {
        using Game game = On1002();
        Draw(game, "0,0 1,0");
        GameObject[,] tiles = Admin.tileObjSet;
        game.Run("type MapInput 9999");
        // The same array instance shows the board was not rebuilt for the unknown key.
        Assert.Same(tiles, Admin.tileObjSet);
        Assert.Equal(1002, Admin.key);
        Assert.Equal("0,0 1,0", Cells(Admin.posList));
        Assert.Equal("Name : 황소자리", Game.Find<Text>("MapNameText").text);
    }

    [Fact]
    public void APathStartsOnAnyTileFollowsTheMouseAndUndoesGoingBack()
    {
        using Game game = On1002();
        // The down is followed by a move onto the same tile to start the path; each later move
        // onto a neighbour adds that tile.
        game.Run("down " + At(3, 2), "move " + At(3, 2), "move " + At(3, 3), "move " + At(2, 3), "move " + At(1, 3));
        Assert.Equal("3,2 3,3 2,3 1,3", Cells(Admin.posList));
        // Moving back onto (2,3) drops (1,3) and resets its crossing count to 0.
        game.Run("move " + At(2, 3), "up");
        Assert.Equal("3,2 3,3 2,3", Cells(Admin.posList));
        Assert.Equal(0, Admin.tileInfoSet[1, 3].clossNum);
        // One pointer per cell: the start, a curve at (3,3) where the path turns from up to left,
        // and the end.
        Assert.Equal(new[] { "pointer_start", "pointer_curve", "pointer_end" }, Admin.pointerList.Select(SpriteName));
    }

    [Fact]
    public void AMouseLeavingTheBoardBeforeAPathOrDummyHasAnEndDrawsNothingAndDrawingGoesOn()
    {
        using Game game = On1002();
        // 156 300 is below the board, over its background.
        game.Run("down " + At(0, 0), "move 156 300", "up");
        Assert.Empty(Admin.posList);
        Draw(game, "0,0 0,1 0,2 0,3 1,3");
        // Splits the path after (0,1), leaving (0,2) (0,3) (1,3) as a dummy.
        Press(game, 0, 1);
        game.Run("down " + At(0, 2), "move 156 300", "up");
        // Pressing the dummy's first tile and leaving the board leaves no dummy tiles at all.
        Assert.Empty(Admin.dummyPosList);
        // Drawing resumes from (0,1), the path's last tile after the split.
        Draw(game, "0,1 0,2 0,3");
        Assert.Equal("0,0 0,1 0,2 0,3", Cells(Admin.posList));
    }

    [Fact]
    public void AClickOnAnEarlierTileSplitsItsTailAsAPurpleDummyAndDrawingIntoItGraftsIt()
    {
        using Game game = On1002();
        Draw(game, "0,0 0,1 0,2 0,3 1,3");
        // A down alone splits: the path keeps up to (0,1) and the later cells become the dummy,
        // tinted (.7, .5, .7).
        game.Run("down " + At(0, 1));
        Assert.Equal("0,0 0,1", Cells(Admin.posList));
        Assert.Equal("0,2 0,3 1,3", Cells(Admin.dummyPosList));
        Assert.All(Admin.dummyPointerList, p => Assert.Equal(new Color(.7f, .5f, .7f, 1f), Tint(p)));
        // The mouse goes round through (1,1) and (1,2) onto (0,2), the dummy's first tile, so the
        // dummy is appended: 4 + 3 = 7 cells.
        game.Run("move " + At(1, 1), "move " + At(1, 2), "move " + At(0, 2), "up");
        Assert.Equal("0,0 0,1 1,1 1,2 0,2 0,3 1,3", Cells(Admin.posList));
        Assert.Empty(Admin.dummyPosList);
        // Counts every pointer clone, so the dummy's pointers did not linger next to the seven new
        // ones.
        Assert.Equal(7, Engine.Objects.Count(g => g.name == "Pointer(Clone)"));
        Assert.All(Admin.pointerList, p => Assert.Equal(Color.white, Tint(p)));
    }

    [Fact]
    public void TailsUnderTwoStepsAreNotSplitAndTheDummyEndTakesNoGraft()
    {
        using Game game = On1002();
        Draw(game, "0,0 0,1 0,2 0,3 1,3");
        // After (0,3) only one step, to (1,3), remains, which is too short to split off.
        Press(game, 0, 3);
        Assert.Empty(Admin.dummyPosList);
        Assert.Equal("0,0 0,1 0,2 0,3 1,3", Cells(Admin.posList));
        // Here the tail (0,3) (1,3) has two cells and is split.
        game.Run("down " + At(0, 2));
        Assert.Equal("0,3 1,3", Cells(Admin.dummyPosList));
        // Reaching (1,3), the dummy's end rather than its start, grafts nothing: the path stops at
        // (1,2) and the dummy stays.
        game.Run("move " + At(1, 2), "move " + At(1, 3), "up");
        Assert.Equal("0,0 0,1 0,2 1,2", Cells(Admin.posList));
        Assert.Equal("0,3 1,3", Cells(Admin.dummyPosList));
    }

    [Fact]
    public void ReverseButtonsTurnBothPathsAroundWithEveryStepFlipped()
    {
        using Game game = On1002();
        Draw(game, "0,0 1,0 1,1 1,2 1,3 2,3");
        // Splits into 0,0 1,0 1,1 (START, RIGHT, UP) and the dummy 1,2 1,3 2,3 (START, UP, RIGHT).
        Press(game, 1, 1);
        Assert.Equal(new[] { START, RIGHT, UP }, Admin.dirSet);
        Assert.Equal(new[] { START, UP, RIGHT }, Admin.dummyDirSet);
        game.Run("click ReverseBtn", "click DummyReverseBtn");
        Assert.Equal("1,1 1,0 0,0", Cells(Admin.posList));
        // Reversed order with each step flipped: 1,1→1,0 is DOWN and 1,0→0,0 is LEFT.
        Assert.Equal(new[] { START, DOWN, LEFT }, Admin.dirSet);
        Assert.Equal("2,3 1,3 1,2", Cells(Admin.dummyPosList));
        Assert.Equal(new[] { START, LEFT, DOWN }, Admin.dummyDirSet);
        Assert.Equal(new[] { "pointer_start", "pointer_curve", "pointer_end" }, Admin.pointerList.Select(SpriteName));
        Assert.Equal(new[] { "pointer_start", "pointer_curve", "pointer_end" }, Admin.dummyPointerList.Select(SpriteName));
    }

    [Fact]
    public void FinishWithTilesLeftPutsMarksThatPopAndGoOnThemAndWritesNothing()
    {
        using Game game = On1002();
        string before = File.ReadAllText(HintFile);
        Draw(game, "0,0 1,0");
        game.Run("click FinishBtn");
        // All 25 cells as "x,y" from i / 5 and i % 5 (i = 7 gives "1,2"), minus 3 holes and 2
        // drawn cells: 20 expected marks.
        string[] left = Enumerable.Range(0, 25).Select(i => i / 5 + "," + i % 5)
            .Except(Holes()).Except(new[] { "0,0", "1,0" }).OrderBy(c => c).ToArray();
        Assert.Equal(left, Marked());
        game.Run("wait 0.02");
        // Marks start small, reach 0.2 scale by about 0.52 s and are gone by about 1.52 s.
        Assert.True(Marks[0].transform.localScale.x < 0.1f);
        game.Run("wait 0.5");
        Assert.Equal(0.2f, Marks[0].transform.localScale.x, 3);
        game.Run("wait 1");
        Assert.Empty(Marks);
        Assert.Equal(before, File.ReadAllText(HintFile));
        Assert.Equal("0,0 1,0", Cells(Admin.posList));
    }

    [Fact]
    public void FinishMarksACrossedHoleAndAPendingDummyPathBlocksTheWrite()
    {
        using Game game = On1002();
        string before = File.ReadAllText(HintFile);
        // The path steps over hole (2,1): only the hole is marked, not the tiles on either side.
        Draw(game, "1,1 2,1 3,1");
        game.Run("click FinishBtn");
        Assert.Contains("2,1", Marked());
        Assert.DoesNotContain("1,1", Marked());
        Assert.DoesNotContain("3,1", Marked());

        // Waits out the marks, then reloads 1002 to clear the path.
        game.Run("wait 1.5", "type MapInput 1002");
        Draw(game, Full);
        // (0,3) is the 19th of the 22 cells, so the last three become a dummy in path order and
        // Finish neither marks nor writes.
        Press(game, 0, 3);
        Assert.Equal("0,2 0,1 0,0", Cells(Admin.dummyPosList));
        game.Run("click FinishBtn");
        Assert.Empty(Marks);
        Assert.Equal(before, File.ReadAllText(HintFile));
        Assert.Equal(19, Admin.posList.Count);
    }

    [Fact]
    public void LoadingAMapDropsAPendingDummyPathSoFinishWritesTheNewMapsHint()
    {
        using Game game = On1002();
        Draw(game, Full);
        Press(game, 0, 3);
        // Retyping the key reloads the map, dropping the dummy and every pointer.
        game.Run("type MapInput 1002");
        Assert.Empty(Admin.dummyPosList);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Pointer(Clone)");
        Draw(game, Full);
        game.Run("click FinishBtn");
        // posList empties only when Finish succeeds.
        Assert.Empty(Admin.posList);
    }

    [Fact]
    public void FinishWithEveryTileCoveredWritesThePathDigitsAsTheMapsHintWhichGetHintAndTheGameUse()
    {
        using Game game = On1002();
        string[] keys = Keys(HintFile);
        Draw(game, Full);
        game.Run("click FinishBtn");
        XElement map = XDocument.Load(HintFile).Root.Elements("map").Single(m => (string)m.Attribute("key") == "1002");
        // One digit per step, matching START 0, LEFT 1, RIGHT 2, UP 3, DOWN 4: (2,3)→(2,2) is DOWN
        // 4, (2,2)→(1,2) is LEFT 1; x and y are the start cell (2,3).
        Assert.Equal(("0414422231323131141444", "2", "3"), ((string)map.Attribute("arr"), (string)map.Attribute("x"), (string)map.Attribute("y")));
        // Map 1002's entry is replaced in place; the key set stays the same.
        Assert.Equal(keys, Keys(HintFile));
        Assert.Empty(Admin.posList);
        Assert.Equal("Hint : Yes", Game.Find<Text>("MapHintText").text);

        // GetHint redraws the stored path, and finishing again still adds no key.
        game.Run("click GetHintBtn");
        Assert.Equal(Full, Cells(Admin.posList));
        game.Run("click FinishBtn");
        Assert.Equal(keys, Keys(HintFile));

        // The Main scene reads hint.xml from the copy, so DataBase holds the new hint.
        game.Start("Main");
        game.Run("wait 0.1");
        DataBase.HintData hint = DataBase.GetInstance.hintData["1002"];
        Assert.Equal(("0414422231323131141444", 2, 3), (hint.hintArr, hint.startX, hint.startY));
    }

    [Fact]
    public void DataResetEmptiesThePrefs()
    {
        using Game game = new Game(g => g.Prefs(("Score", 250), ("1001", 1))).Start("Admin");
        game.Run("wait 0.2", "click DataResetBtn");
        Assert.False(PlayerPrefs.HasKey("Score"));
        // Reset also leaves prefs.txt in the game's data folder empty.
        Assert.Empty(File.ReadAllText(Path.Combine(game.DataFolder, "prefs.txt")));
    }
}
