using System;
using System.IO;
using Play;
using strange.extensions.context.impl;
using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine.SceneManagement;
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
        protected Host host;

        protected TestGame()
        {
            saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(saveDir);
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
            Environment.SetEnvironmentVariable("GAME_SEED", "7");
            UnityEngine.Random.Reseed();
        }

        /// <summary>The game's bindings, as its views get them.</summary>
        protected static T Get<T>()
        {
            return Context.firstContext.injectionBinder.GetInstance<T>();
        }

        /// <summary>First launch: the starter pick grants both starters and 1000 coins, then level 1's run loads.</summary>
        protected void FirstLaunch()
        {
            host = new Host();
            host.Execute("tap PickGirl");
            host.Wait(2f);
        }

        protected static int Coins
        {
            get { return Get<CurrencyStateModel>().GetCurrencyAmount(Currency.Type.SOFT); }
        }

        protected static int Edgars
        {
            get { return Get<CurrencyStateModel>().GetCurrencyAmount(Currency.Type.HARD); }
        }

        protected void OpenMap()
        {
            SceneManager.LoadScene("Map");
            host.Wait(1f);
        }

        /// <summary>
        /// First launch and a star on each of the first levels, then the map, once the upgrades those stars earned
        /// were shown.
        /// </summary>
        protected void OpenMapWithAStarOnLevels(int levels)
        {
            FirstLaunch();
            for (int level = 1; level <= levels; level++)
            {
                Get<LevelStateModel>().SetProgress(level.ToString(), Objective.ProgressType.OBJECTIVE_STARS, 1, true);
            }
            OpenMap();
            for (int shown = 0; shown < 10 && host.Tap("CoolButton"); shown++)
            {
                host.Wait(1f);
            }
            host.Wait(2f);
        }

        /// <summary>First launch, then the given level from its start to the running state, with an upgrade in use if given.</summary>
        protected void StartRun(string level, string upgrade = null)
        {
            FirstLaunch();
            if (upgrade != null)
            {
                Get<InventoryStateModel>().IncreaseQuantity(upgrade, 1);
                Get<InventoryStateModel>().SetItemInUse(upgrade);
            }
            Get<MatchStateModel>().StartMatchInLevel(level);
            SceneManager.LoadScene("Game");
            WaitForState(LevelUI.State.RUN);
        }

        /// <summary>A pickup laid 3 ahead of the runner in its lane, as the track lays one.</summary>
        protected static Pickup LayPickupAhead(string prefab)
        {
            Pickup pickup = Pickup.Create(prefab);
            pickup.ResetFromPool();
            pickup.transform.parent = Track.currentSegmentData.rootObject;
            pickup.transform.position = PlayerController.player.transform.position + UnityEngine.Vector3.forward * 3f;
            return pickup;
        }

        /// <summary>What the game writes to standard error while the steps run.</summary>
        protected static string ErrorLogOf(Action steps)
        {
            var log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                steps();
            }
            finally
            {
                Console.SetError(error);
            }
            return log.ToString();
        }

        protected void WaitForState(LevelUI.State state)
        {
            for (int frame = 0; frame < 30 * 20 && (LevelUI.instance == null || LevelUI.instance.state != state); frame++)
            {
                host.Frame();
            }
            Assert.Equal(state, LevelUI.instance.state);
        }

        public virtual void Dispose()
        {
            UnityEngine.Engine.Reset();
            Directory.Delete(saveDir, true);
        }
    }
}
