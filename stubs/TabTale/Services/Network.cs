// Stand-in for the maker's network check, server time and model sync (framework and server not available here):
// always online, local clock, and a sync at launch that changes nothing.
using System;
using System.Collections;
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>A sync of the models with the server began.</summary>
    public class ModelSyncStartSignal : Signal
    {
    }

    /// <summary>A sync of the models with the server ended.</summary>
    public class ModelSyncCompletedSignal : Signal
    {
    }

    /// <summary>
    /// The models' sync with the server, run once when the game launches. There is no server here, so it changes no
    /// data: it starts on the next frame and completes a moment later.
    /// </summary>
    public class ModelSyncService
    {
        private const float SyncSeconds = 0.5f;

        [Inject]
        public ModelSyncStartSignal modelSyncStartSignal { get; set; }

        [Inject]
        public ModelSyncCompletedSignal modelSyncCompletedSignal { get; set; }

        public void Sync()
        {
            RoutineManager.Core.startRoutine(Run());
        }

        private IEnumerable Run()
        {
            modelSyncStartSignal.Dispatch();
            yield return SyncSeconds;
            modelSyncCompletedSignal.Dispatch();
        }
    }

    /// <summary>
    /// Connectivity: the stand-in is always online, so the change signal never fires.
    /// </summary>
    public class NetworkCheck
    {
        public Signal<bool> networkConnectionChangedSignal = new Signal<bool>();

        public bool HasInternetConnection()
        {
            return true;
        }
    }

    /// <summary>
    /// Time as the server would give it, here the local clock.
    /// </summary>
    public class ServerTime
    {
        public DateTime GetLocalTime()
        {
            return DateTime.Now;
        }

        /// <summary>Converts a UTC time to local time; other times are returned as they are.</summary>
        public DateTime ToLocal(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
        }
    }
}
