using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Gives each test its own save folder and a fixed seed before the engine starts.
    /// </summary>
    public abstract class TestGame : IDisposable
    {
        protected readonly string saveDir;

        protected TestGame()
        {
            saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveDir);
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
            Environment.SetEnvironmentVariable("GAME_SEED", "7");
            UnityEngine.Random.Reseed();
        }

        public virtual void Dispose()
        {
            UnityEngine.Engine.Reset();
            Directory.Delete(saveDir, true);
        }
    }
}
