using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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

        public virtual void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
