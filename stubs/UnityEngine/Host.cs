// The host's side of the engine stand-in (what the Unity player itself does): where the
// resources and data live, the screen size, the frame loop, the input that reaches the frames,
// the scenes it builds on a level load, and the draw calls of the last frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds of game time a frame lasts.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>Builds the objects of a level when it loads; the host knows its scenes.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Receives every log line: the message, its stack trace and its type.</summary>
        public static Action<string, string, LogType> Log;

        /// <summary>
        /// Also reads the project's own layer names, as the player reads its project settings:
        /// "ProjectSettings/Layers.txt" beside the Resources folder, one "index name" a line.
        /// </summary>
        public static void Init(string resourcesFolder, string dataPath)
        {
            Resources.Folder = resourcesFolder;
            Application.dataPath = dataPath;
            Application.persistentDataPath = dataPath;
            var layers = System.IO.Path.Combine(resourcesFolder, "..", "ProjectSettings", "Layers.txt");
            if (System.IO.File.Exists(layers))
            {
                foreach (var line in System.IO.File.ReadAllLines(layers))
                {
                    var parts = line.Trim().Split(new[] { ' ' }, 2);
                    if (parts.Length == 2)
                        LayerMask.SetLayerName(int.Parse(parts[0]), parts[1].Trim());
                }
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>Destroys every object and clears all engine state (between tests).</summary>
        public static void Reset()
        {
            Log = null;
            SceneBuilder = null;
            Runtime.Reset();
            Input.Reset();
            GUI.Reset();
            Time.Reset();
            Resources.ClearCache();
            Application.loadedLevelName = null;
            Application.isLoadingLevel = false;
            Application.hasQuit = false;
            Application.lastOpenedURL = null;
            Application.RegisterLogCallback(null);
            // A new run reads its prefs from their file again and starts with the default quality.
            PlayerPrefs.Forget();
            QualitySettings.antiAliasing = 0;
            QualitySettings.vSyncCount = 1;
        }

        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            Runtime.RunFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        /// <summary>Loads a level at once, as if a frame had ended after Application.LoadLevel.</summary>
        public static void LoadLevel(string name)
        {
            Application.LoadLevel(name);
            Runtime.LoadLevelNow();
        }

        /// <summary>The draw calls of the last painted frame, back to front.</summary>
        public static IList<DrawCall> Screenshot { get { return GUI.LastFrame; } }

        // ---- input for the next frame; positions are in GUI space, y down from the top ----

        public static void MoveMouse(float x, float y)
        {
            Input.Queue(new Input.Raw { type = EventType.MouseMove, position = new Vector2(x, y) });
        }

        public static void MouseDown(int button)
        {
            Input.Queue(new Input.Raw { type = EventType.MouseDown, button = button });
        }

        public static void MouseUp(int button)
        {
            Input.Queue(new Input.Raw { type = EventType.MouseUp, button = button });
        }

        public static void KeyDown(KeyCode key, char character = '\0')
        {
            Input.Queue(new Input.Raw { type = EventType.KeyDown, key = key, character = character });
        }

        public static void KeyUp(KeyCode key)
        {
            Input.Queue(new Input.Raw { type = EventType.KeyUp, key = key });
        }

        public static void Type(string text)
        {
            foreach (var c in text)
                Input.Queue(new Input.Raw { type = EventType.KeyDown, character = c });
        }

        public static void Scroll(float delta)
        {
            Input.Queue(new Input.Raw { type = EventType.ScrollWheel, scroll = delta });
        }

        /// <summary>A click: the press in one frame, the release in the next.</summary>
        public static void Click(float x, float y, int button = 0)
        {
            MoveMouse(x, y);
            MouseDown(button);
            RunFrame();
            MouseUp(button);
            RunFrame();
        }

        /// <summary>A key pressed in one frame and released in the next, with modifier keys held.</summary>
        public static void PressKey(KeyCode key, params KeyCode[] modifiers)
        {
            foreach (var m in modifiers)
                KeyDown(m);
            KeyDown(key);
            RunFrame();
            KeyUp(key);
            foreach (var m in modifiers)
                KeyUp(m);
            RunFrame();
        }
    }
}
