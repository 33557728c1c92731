using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example's host, in a save folder of its own, and drives it by commands.</summary>
public class Harness
{
    public readonly string save = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public string Start(string scene)
    {
        UnityEngine.Random.InitState(7);
        Program.Start(save, scene);
        string screen = Program.Screen();
        Assert.False(screen.Contains("exception:"), screen);
        return screen;
    }

    /// <summary>Runs the commands in order and returns what the screen showed after the last.</summary>
    public string Do(params string[] commands)
    {
        string screen = "";
        foreach (string command in commands) screen = Program.Command(command);
        Assert.False(screen.Contains("exception:"), screen);
        return screen;
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    public static SaveCell Cell => SaveManager.Instance.saveData.campainSaver[0];
    public static GameObject Named(string name) => Engine.AllObjects.First(g => g.name == name);
    public static CardInfo Card(string name) => Scenes.assets.cards.First(c => c.name == name);

    /// <summary>Saves the state the test gives the campaign, then starts the scene anew from that save.</summary>
    public string StartWith(string scene, Action<SaveCell> change)
    {
        Start("Main");
        change(Cell);
        SaveManager.Instance.SaveData();
        return Start(scene);
    }
}
