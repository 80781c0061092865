// Stand-in for the maker's network check, server time and model sync signals (framework and server not available
// here): always online, local clock.
using System;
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
