using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: a fresh engine stand-in with the repository's Resources folder and a
    /// data folder of its own, as the player sets them up.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        /// <summary>What ran so far, in order: the subroutines of RegisterSubroutines and whatever else a test notes.</summary>
        protected readonly List<string> Called = new List<string>();

        protected GameTest()
        {
            Host.Reset();
            ForgetGame();
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Host.Init(Path.Combine(RepositoryRoot, "Resources"), DataPath);
        }

        public static string RepositoryRoot
        {
            get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..")); }
        }

        static string SourceFile([CallerFilePath] string path = null)
        {
            return path;
        }

        /// <summary>
        /// The game keeps its interface manager and sequence handler for the whole run; a test
        /// starts a run of its own, so they are made anew.
        /// </summary>
        static void ForgetGame()
        {
            Phoenix.Config.GameSetup.Instance = null;
            Phoenix.Sequence.SequenceHandler.Instance = null;
            typeof(Phoenix.LogicManager.LogicManager).GetField("ui", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The save elements are a plain object, kept for the whole run like the two above.
            typeof(PosMoeSaveElements).GetField("posMoeSaveElements", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The hover hit test is cached by real time, which starts again at 0 in each run.
            typeof(PosGuiLayers).GetField("lastHitTestTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        }

        /// <summary>Loads a level through the player's scene builder: the title scene or an empty level with its script host.</summary>
        protected static void StartAt(string level)
        {
            Host.SceneBuilder = name => Program.BuildScene(name, "Start");
            Host.LoadLevel(level);
        }

        /// <summary>The texts of the labels drawn in the last frame.</summary>
        protected static List<string> Labels()
        {
            var labels = new List<string>();
            foreach (var call in Host.Screenshot)
                if (call.Text != null)
                    labels.Add(call.Text);
            return labels;
        }

        /// <summary>Clicks the middle of the last frame's label with that text.</summary>
        protected static void ClickLabel(string text)
        {
            foreach (var call in Host.Screenshot)
            {
                if (call.Text == text)
                {
                    Host.Click(call.Rect.center.x, call.Rect.center.y);
                    return;
                }
            }
            throw new Xunit.Sdk.XunitException("No label \"" + text + "\" on the screen: " + string.Join(", ", Labels()));
        }

        /// <summary>Loads the title scene and lets it draw its menu.</summary>
        protected static void OpenTitleMenu()
        {
            StartAt(Program.TitleScene);
            Host.RunFrames(2);
        }

        /// <summary>Clicks New Game on the title menu and waits until the start level has loaded.</summary>
        protected static void ClickNewGame()
        {
            ClickLabel("New Game");
            Host.RunFrames(100);
        }

        /// <summary>Starts a new game from the title menu, in the start level.</summary>
        protected static void StartNewGameFromTitle()
        {
            OpenTitleMenu();
            ClickNewGame();
        }

        /// <summary>The custom save elements of the running game (score, alerts, puzzle states and the like).</summary>
        protected static PosMoeSaveElementsObject SaveElements
        {
            get { return ((PosMoeSaveElements)LogicManager.InterfaceManager.CustomSaveElements).SaveElements; }
        }

        /// <summary>Registers the named subroutines the way a diagram registers them; each notes its call in Called and returns at once.</summary>
        protected void RegisterSubroutines(params string[] names)
        {
            foreach (var name in names)
                LogicManager.InterfaceManager.AddSubroutine(name, new DelegateAction(() => { Called.Add(name); LogicManager.InterfaceManager.ReturnFromSubroutine(name); }) { Name = name });
        }

        /// <summary>
        /// The last frame's last drawing of that texture, or of its On/Off state (the texture
        /// name followed by On, Off, _On or _Off); null if there is none.
        /// </summary>
        protected static DrawCall Drawn(string texture)
        {
            DrawCall found = null;
            foreach (var call in Host.Screenshot)
                if (call.Texture == texture || call.Texture == texture + "On" || call.Texture == texture + "Off" || call.Texture == texture + "_On" || call.Texture == texture + "_Off")
                    found = call;
            return found;
        }

        /// <summary>Clicks the middle of a drawing.</summary>
        protected static void Click(DrawCall call)
        {
            Host.Click(call.Rect.center.x, call.Rect.center.y);
        }

        /// <summary>Clicks the middle of the last frame's last drawing of that texture (or of its On/Off state).</summary>
        protected static void ClickTexture(string texture)
        {
            var call = Drawn(texture);
            Assert.True(call != null, "No texture " + texture + " on the screen.");
            Click(call);
        }

        /// <summary>An action as the game hands them around (a subroutine, a return, a topic, a wheel entry) that runs the given code when triggered.</summary>
        protected class DelegateAction : IAction
        {
            readonly System.Action run;
            public DelegateAction(System.Action run) { this.run = run; }
            public string Name { get; set; }
            public string ScriptName { get { return Name; } }
            public void Trigger() { run(); }
        }

        public virtual void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
