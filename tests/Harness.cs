using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start command does, in a data folder of its own, and collects what it
/// logs. The engine is static state, so tests run one at a time.
/// </summary>
public sealed class Game : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Game(Action<Game> before = null, bool offline = false)
    {
        Console.SetOut(log);
        Application.persistentDataPath = DataFolder;
        Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        Services.Store.AnswerPaidForTest(false);
        Engine.Reset();
        before?.Invoke(this);
    }

    public Game Start(string scene = "Main")
    {
        Program.Start(scene);
        return this;
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        string output = "";
        foreach (string line in lines)
            output += Program.Run(line);
        return output;
    }

    public string Log { get { return log.ToString(); } }

    public string Screen() { return Program.Screenshot(); }

    /// <summary>Prefs as a saved file holds them, written before the start.</summary>
    public void Prefs(params (string key, object value)[] values)
    {
        foreach ((string key, object value) in values)
        {
            if (value is int i)
                PlayerPrefs.SetInt(key, i);
            else
                PlayerPrefs.SetString(key, (string)value);
        }
        PlayerPrefs.Save();
    }

    public void Cloud(string data)
    {
        Directory.CreateDirectory(DataFolder);
        File.WriteAllText(Path.Combine(DataFolder, "cloud.txt"), data);
    }

    public static T Find<T>(string name) where T : Component
    {
        foreach (GameObject go in Engine.Objects)
            if (go.name == name && go.GetComponent<T>() is T c)
                return c;
        return null;
    }

    /// <summary>A script's exception is logged and the frame goes on, as in Unity; a test fails on it.</summary>
    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", Log);
        Engine.Reset();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
