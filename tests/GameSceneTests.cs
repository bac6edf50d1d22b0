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
    public static Game ToBoard(string level, string stage, bool skip = true, params (string, object)[] prefs)
    {
        Game game = new Game(g => g.Prefs(new[] { ("FirstStart", (object)3) }.Concat(prefs).ToArray())).Start();
        string chapter = level.Replace("Btn", "Chapter1");
        game.Run("wait 0.5", "click " + level, "wait 1", "click " + chapter, "wait 1", "click " + stage, "wait 0.2");
        if (skip)
            game.Run("click SkipBtn", "wait 0.5");
        return game;
    }

    public static GameManager Board { get { return Game.Find<GameManager>("GameManager"); } }

    /// <summary>The screen point over a tile, wherever the board is.</summary>
    public static string At(int x, int y)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Board.tileObjSet[x, y].transform.position);
        return ((int)p.x) + " " + ((int)p.y);
    }

    /// <summary>Cells from the start cell along digits of the save format (1 left, 2 right, 3 up,
    /// 4 down).</summary>
    public static List<(int x, int y)> Cells(int x, int y, string digits)
    {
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
    public static void Draw(Game game, string digits, bool lift = true)
    {
        List<(int x, int y)> cells = Cells(Board.startX, Board.startY, digits);
        game.Run("down " + At(cells[0].x, cells[0].y));
        foreach ((int x, int y) in cells.Skip(1))
            game.Run("move " + At(x, y));
        if (lift)
            game.Run("up", "wait 0.1");
    }

    static string Saved { get { return PlayerPrefs.GetString("Save_" + Board.key); } }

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
}
