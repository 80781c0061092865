// Stand-in for the maker's application bootstrap, lifecycle signals, command base and logger (framework not
// available here).
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// The running application as the contexts see it.
    /// </summary>
    public interface IGameApplication
    {
    }

    /// <summary>
    /// The single application object.
    /// </summary>
    public class GameApplication : IGameApplication
    {
        private static readonly GameApplication instance = new GameApplication();

        public static GameApplication Instance
        {
            get { return instance; }
        }
    }

    /// <summary>The game context started.</summary>
    public class StartSignal : Signal
    {
    }

    /// <summary>The game context is going away.</summary>
    public class OnDestroySignal : Signal
    {
    }

    /// <summary>
    /// Writes tagged log lines.
    /// </summary>
    public class CoreLogger
    {
        public static void LogDebug(string message)
        {
            Debug.Log(message);
        }

        public void Log(string tag, string message)
        {
            Debug.Log(tag + ": " + message);
        }
    }

    /// <summary>
    /// A command with a logger and its class name as log tag.
    /// </summary>
    public class GameCommand : Command
    {
        protected readonly CoreLogger logger = new CoreLogger();

        protected string Tag
        {
            get { return GetType().Name; }
        }
    }
}
