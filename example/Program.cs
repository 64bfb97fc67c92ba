// The start: does the host's part. Registers the scenes, loads Main, steps frames of 1/60 s and takes typed
// commands, one a line: wait SECONDS, click NAME, drag NAME X Y, type NAME TEXT, key escape, pause, resume,
// screen, quit. Settings: GAME_SAVE_DIR (the save folder, default ./save), RANKING_SERVER (the ranking
// server's address, default http://127.0.0.1:8888/), GAME_SEED (the random seed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save");
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            Console.WriteLine("> " + line.Trim());
            Run(words);
        }
        Console.WriteLine(Host.quitRequested ? "The game quit." : "Bye.");
    }

    /// <summary>Sets the host up as the start does and loads the first scene.</summary>
    public static void Start(string saveDir)
    {
        Host.Reset();
        TimeManager.timeState = TimeState.Play;
        Application.persistentDataPath = saveDir;
        NetworkManager.serverAddr = Environment.GetEnvironmentVariable("RANKING_SERVER") ?? "http://127.0.0.1:8888/";
        string seed = Environment.GetEnvironmentVariable("GAME_SEED");
        if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
        Scenes.Register();
        SceneManager.LoadScene("Main");
        Host.Step();
    }

    public static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait": Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "click": Click(string.Join(" ", words.Skip(1))); break;
            case "drag": Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture)); break;
            case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
            case "key": Host.PressKey(KeyCode.Escape); Host.Step(); break;
            case "pause": Host.PauseApp(true); break;
            case "resume": Host.PauseApp(false); Host.Step(); break;
            case "screen": Console.Write(Show()); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    /// <summary>The active object of that name, the one drawn last when there are several.</summary>
    public static GameObject Find(string name)
    {
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToList();
        if (found.Count == 0) { Console.WriteLine("no active object named " + name); return null; }
        return found[found.Count - 1].gameObject;
    }

    static PointerEventData Pointer(Vector2 position) { return new PointerEventData(EventSystem.current) { position = position }; }

    public static void Click(string name)
    {
        GameObject go = Find(name);
        if (go == null) return;
        var data = Pointer(new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f));
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>Drags a card from the hand to screen point (x, y) and releases it there.</summary>
    public static void Drag(string name, float x, float y)
    {
        GameObject go = Find(name);
        if (go == null) return;
        var data = Pointer(new Vector2(UnityEngine.Screen.width / 2f, 300));
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
        for (int i = 1; i <= 4; i++)
        {
            data.position = new Vector2(UnityEngine.Screen.width / 2f + (x - UnityEngine.Screen.width / 2f) * i / 4, 300 + (y - 300) * i / 4);
            ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
        }
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
    }

    public static void Type(string name, string text)
    {
        GameObject go = Find(name);
        if (go != null) go.GetComponent<InputField>().text = text;
    }

    /// <summary>What the screen shows: the open panels, the active texts, and on the map the objects near the player.</summary>
    public static string Show()
    {
        var lines = new List<string>();
        lines.Add("panels: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<UIBase>().Where(u => u.isOpened).Select(u => u.name)));
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (string.IsNullOrEmpty(text.text)) continue;
            var button = text.GetComponent<Selectable>();
            var unit = text.GetComponentInParent<UIUnit>();
            lines.Add("  " + (unit != null ? unit.unitName + " " : "") + text.name + ": " + text.text.Replace("\n", " | ") + (button != null && !button.interactable ? " (disabled)" : ""));
        }
        UIPlayer player = UIPlayer.instance;
        if (player != null && GAMEManager.instance.gameState == GameState.Play)
        {
            int row = player.blockPositionY;
            var near = UnityEngine.Object.FindObjectsOfType<UIMapObject>()
                .Where(o => o != player && o.name != "Road" && o.blockPositionY >= row - 1 && o.blockPositionY <= row + 6)
                .OrderBy(o => o.blockPositionY).Select(o => o.name + " " + Cell(o));
            lines.Add("map: Player " + Cell(player) + "; " + string.Join(", ", near));
        }
        return string.Join("\n", lines) + "\n";
    }

    static string Cell(UIMapObject o)
    {
        int col = ((o.blockPositionX % 3) + 3) % 3;
        return "(" + col + "," + o.blockPositionY + ")";
    }
}
