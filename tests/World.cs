using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A reset world with a save folder of its own, driven through the start's own scenes and commands.</summary>
static class World
{
    public static string saveDir;

    public static void Reset()
    {
        saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Host.Reset();
        TimeManager.timeState = TimeState.Play;
        Application.persistentDataPath = saveDir;
    }

    /// <summary>Starts the game as the start does, in a fresh save folder unless the same one goes on.</summary>
    public static void Start(bool keepSave = false)
    {
        if (!keepSave) saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(7);
        Program.Start(saveDir);
    }

    public static void Do(string script)
    {
        foreach (var line in script.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            Program.Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    public static string Screen { get { return Program.Show(); } }

    /// <summary>From a first start to the menu.</summary>
    public static void ToMenu(bool keepSave = false)
    {
        Start(keepSave);
        Do(keepSave ? "wait 1\nclick TouchToStart\nwait 2" : "wait 1\nclick OK\nwait 1\nclick TouchToStart\nwait 2");
    }

    /// <summary>A new game, past the first tutorial, with the player running.</summary>
    public static void NewGame()
    {
        ToMenu();
        Do("click NewGame\nwait 4\nclick Next\nclick Exit\nwait 1.5");
    }

    /// <summary>Leaves only the player on the map, to place the objects a test needs.</summary>
    public static void ClearMap()
    {
        foreach (var o in UnityEngine.Object.FindObjectsOfType<UIMapObject>())
            if (!(o is UIPlayer)) UnityEngine.Object.Destroy(o.gameObject);
        Host.Step();
    }

    /// <summary>Places a map object rows ahead of the player, in its column plus dx.</summary>
    public static T Place<T>(string id, int rowsAhead, int dx = 0) where T : UIMapObject
    {
        var player = UIPlayer.instance;
        var obj = ObjectManager.instance.CreateMapObject(id, StageManager.instance.objectRoot);
        obj.blockPosition = new Vector2(player.blockPositionX + dx, player.blockPositionY + rowsAhead);
        return (T)obj;
    }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Last(c => c.name == name);
    }

    public static void NoErrors()
    {
        Assert.True(Host.errors.Count == 0, string.Join("\n", Host.errors.Select(e => e.ToString())));
    }
}
