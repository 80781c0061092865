// Stand-in for DarkTonic's MasterAudio (audio middleware, not available here): keeps the last sound played,
// the current playlist and clip, pausing and muting as state; no sound is made.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Static audio front: sounds by group name, one playlist controller, buses and a global mute.
    /// </summary>
    public static class MasterAudio
    {
        private static readonly HashSet<string> mutedBuses = new HashSet<string>();

        /// <summary>The last sound played, or null.</summary>
        public static string LastPlayedSound { get; private set; }

        public static float LastVolume { get; private set; }

        public static float LastPitch { get; private set; }

        public static string CurrentPlaylist { get; private set; }

        public static string CurrentPlaylistClip { get; private set; }

        public static bool PlaylistsPaused { get; private set; }

        public static bool PlaylistMuted { get; private set; }

        public static bool EverythingMuted { get; private set; }

        public static float PlaylistMasterVolume { get; set; } = 1f;

        public static bool IsBusMuted(string busName)
        {
            return mutedBuses.Contains(busName);
        }

        public static void PlaySound(string soundGroupName)
        {
            PlaySound(soundGroupName, 1f, 1f);
        }

        /// <summary>
        /// Records the sound; an empty name names no sound group, so nothing plays.
        /// </summary>
        public static void PlaySound(string soundGroupName, float volumePercentage, float pitch)
        {
            if (string.IsNullOrEmpty(soundGroupName))
            {
                return;
            }
            LastPlayedSound = soundGroupName;
            LastVolume = volumePercentage;
            LastPitch = pitch;
        }

        public static void StartPlaylist(string playlistName)
        {
            CurrentPlaylist = playlistName;
            CurrentPlaylistClip = null;
            PlaylistsPaused = false;
        }

        public static void TriggerPlaylistClip(string clipName)
        {
            CurrentPlaylistClip = clipName;
        }

        public static void PauseAllPlaylists()
        {
            PlaylistsPaused = true;
        }

        public static void ResumeAllPlaylists()
        {
            PlaylistsPaused = false;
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
