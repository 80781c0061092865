// Stand-in for DarkTonic's MasterAudio (audio middleware, not available here): keeps which buses, the playlist and
// everything are muted, as state; no sound is made.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Static audio front: sounds by group name, one playlist controller, buses and a global mute.
    /// </summary>
    public static class MasterAudio
    {
        private static readonly HashSet<string> mutedBuses = new HashSet<string>();

        public static bool PlaylistMuted { get; private set; }

        public static bool EverythingMuted { get; private set; }

        public static float PlaylistMasterVolume { get; set; } = 1f;

        public static bool IsBusMuted(string busName)
        {
            return mutedBuses.Contains(busName);
        }

        public static void PlaySound(string soundGroupName)
        {
        }

        public static void PlaySound(string soundGroupName, float volumePercentage, float pitch)
        {
        }

        public static void StartPlaylist(string playlistName)
        {
        }

        public static void TriggerPlaylistClip(string clipName)
        {
        }

        public static void PauseAllPlaylists()
        {
        }

        public static void ResumeAllPlaylists()
        {
        }

        public static void MutePlaylist()
        {
            PlaylistMuted = true;
        }

        public static void UnmutePlaylist()
        {
            PlaylistMuted = false;
        }

        public static void MuteBus(string busName)
        {
            mutedBuses.Add(busName);
        }

        public static void UnmuteBus(string busName)
        {
            mutedBuses.Remove(busName);
        }

        public static void MuteEverything()
        {
            EverythingMuted = true;
        }

        public static void UnmuteEverything()
        {
            EverythingMuted = false;
        }
    }
}
