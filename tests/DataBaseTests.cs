/*
 * Starts the game with given prefs, waits for DataBase to load, then checks its map and hint
 * tables and the save string it builds from and writes back into PlayerPrefs.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>DataBase's tables and the cloud save string.</summary>
public class DataBaseTests
{
    static DataBase Started(Game game)
    {
        game.Start();
        game.Run("wait 0.1");
        return DataBase.GetInstance;
    }

    [Fact]
    public void LoadsMapsOfAtlasTwoOnlyAndTheHints()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1)));
        DataBase db = Started(game);
        // Hint keys match the map keys one for one.
        Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005", "2001", "2002", "3001" }, db.mapData.Keys);
        Assert.Equal(15, db.mapData["3001"].width);
        Assert.Equal(db.mapData.Keys, db.hintData.Keys);
    }

    [Fact]
    public void SaveStringRoundTripsThroughThePrefs()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1), ("1001", 1), ("2002_Hint", 1), ("Score", 250), ("AdOff", 1), ("Coin", 9)));
        DataBase db = Started(game);
        string data = db.GameDataToString();
        // Coin is left out of the string, and FirstStart reads 3 once the game has started.
        Assert.Equal("1001,1|2002_Hint,1|Score,250|AdOff,1|FirstStart,3|", data);

        db.DataReset();
        db.StringToGameData(data);
        Assert.True(PlayerPrefs.HasKey("1001"));
        Assert.True(PlayerPrefs.HasKey("2002_Hint"));
        Assert.True(PlayerPrefs.HasKey("AdOff"));
        Assert.Equal(250, PlayerPrefs.GetInt("Score"));
        Assert.Equal(3, PlayerPrefs.GetInt("FirstStart"));
        Assert.False(PlayerPrefs.HasKey("Coin"));
    }

    [Fact]
    public void SaveStringDropsTextAfterTheLastBarAndRefusesNonNumbers()
    {
        using Game game = new Game(g => g.Prefs(("FirstStart", 1)));
        DataBase db = Started(game);
        // With no bar after it, "Coin,3" is dropped.
        db.StringToGameData("Score,5|Coin,3");
        Assert.Equal(5, PlayerPrefs.GetInt("Score"));
        Assert.False(PlayerPrefs.HasKey("Coin"));

        Assert.Throws<FormatException>(() => db.StringToGameData("1001,1|Score,abc|"));
        // The bad number throws before anything is written, even the 1001 entry that comes before
        // it.
        Assert.False(PlayerPrefs.HasKey("1001"));
    }
}
