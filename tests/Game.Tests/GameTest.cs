using System;
using System.IO;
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
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Host.Init(Path.Combine(RepositoryRoot, "Resources"), DataPath);
        }

        public static string RepositoryRoot
        {
            get
            {
                var dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Game.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public virtual void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
