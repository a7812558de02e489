// The host's part of the engine (what the Unity player does for the game): it sets the Resources
// folder and data path, builds the scenes (which are not written: the title scene holds the start
// component, any other level is an empty scene with a camera and the scene script host, faded in
// when it was loaded behind a fade to black, as a level's opening does), runs the
// frames and passes on typed input, one command a line:
//   frames N | move X Y | down | up | click X Y | key NAME | type TEXT | screen | quit
// Positions are in GUI space (pixels from the top left). KEY is a key name (Escape, F5, p, ...),
// with modifiers joined by '+' (ctrl+alt+F1). Settings come from the environment:
//   GAME_RESOURCES (default: Resources/ of the repository), GAME_DATA (default: a folder under the
//   user's local application data), GAME_SCREEN (default 1280x720), GAME_START_LEVEL (default
//   "Start"), GAME_TRACES=1 (print the stack trace of each exception).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public const string TitleScene = "Title";
    const string LevelDiagramUuid = "ba49dba00c473a1ce2128c3470339153";

    static int Main(string[] args)
    {
        string resources = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(RepositoryRoot(), "Resources");
        string data = Environment.GetEnvironmentVariable("GAME_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "adventure-game");
        Directory.CreateDirectory(data);
        Host.Init(resources, data);
        var size = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "1280x720").Split('x');
        Host.SetScreen(int.Parse(size[0], CultureInfo.InvariantCulture), int.Parse(size[1], CultureInfo.InvariantCulture));
        string startLevel = Environment.GetEnvironmentVariable("GAME_START_LEVEL") ?? "Start";

        bool traces = Environment.GetEnvironmentVariable("GAME_TRACES") == "1";
        Host.Log = (message, stackTrace, type) =>
        {
            Console.WriteLine((type == LogType.Log ? "log: " : type.ToString().ToLowerInvariant() + ": ") + message);
            if (traces && type == LogType.Exception)
                Console.WriteLine(stackTrace);
        };
        Host.SceneBuilder = level => BuildScene(level, startLevel);
        Host.LoadLevel(TitleScene);
        Host.RunFrame();

        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (!Run(line))
                break;
        }
        return 0;
    }

    static string RepositoryRoot()
    {
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
        {
            for (var dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                if (File.Exists(Path.Combine(dir, "Game.sln")))
                    return dir;
        }
        return Directory.GetCurrentDirectory();
    }

    /// <summary>The title scene holds the start component; other levels a camera and the script host.</summary>
    public static void BuildScene(string level, string startLevel)
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        if (level == TitleScene)
        {
            var title = new GameObject("Title Screen");
            title.AddComponent<PosMoeTitleScreen>().startLevelName = startLevel;
        }
        else
        {
            // The script host finds its diagram by uuid in Awake, so the uuid is set while the
            // object is still inactive. Every level runs the generic level diagram.
            var script = new GameObject("PosScript");
            script.SetActive(false);
            var posScript = script.AddComponent<PosScript>();
            posScript.VisualScriptName = level;
            posScript.VisualScriptUuid = LevelDiagramUuid;
            script.SetActive(true);
            // The opening of a level fades it in (FadeSceneEvent in the game's scenes) when it
            // was loaded behind a fade to black (New Game, Load), which may end a frame after the load.
            var fader = Phoenix.LogicManager.LogicManager.InterfaceManager.ScreenFader;
            if (!fader.IsFadedIn())
                fader.FadeIn();
        }
    }

    static bool Run(string line)
    {
        var parts = line.Split(new[] { ' ' }, 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0].ToLowerInvariant())
        {
            case "frames":
                Host.RunFrames(int.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "move":
                var p = Point(rest);
                Host.MoveMouse(p.x, p.y);
                Host.RunFrame();
                break;
            case "down":
                Host.MouseDown(0);
                Host.RunFrame();
                break;
            case "up":
                Host.MouseUp(0);
                Host.RunFrame();
                break;
            case "click":
                var c = Point(rest);
                Host.Click(c.x, c.y);
                break;
            case "key":
                var names = rest.Split('+');
                var modifiers = new List<KeyCode>();
                for (int i = 0; i < names.Length - 1; i++)
                    modifiers.Add(Input.KeyFromName(names[i]));
                var key = Input.KeyFromName(names[names.Length - 1]);
                if (key == KeyCode.None)
                {
                    Console.WriteLine("unknown key: " + rest);
                    break;
                }
                Host.PressKey(key, modifiers.ToArray());
                break;
            case "type":
                Host.Type(rest);
                Host.RunFrame();
                break;
            case "screen":
                foreach (var call in Host.Screenshot)
                    Console.WriteLine(call);
                Console.WriteLine("-- " + Application.loadedLevelName + ", frame " + Time.frameCount);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    static Vector2 Point(string text)
    {
        var xy = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
    }
}
