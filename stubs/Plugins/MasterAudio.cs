// Stands in for Dark Tonic's Master Audio: keeps mute/pause state and the sounds asked for, plays nothing.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public static List<string> PlayedSounds = new List<string>();
        public static bool MixerMuted { get; set; }
        public static bool PlaylistsMuted { get; set; }
        public static bool IsMixerPaused { get; private set; }
        public static bool ArePlaylistsPaused { get; private set; }

        public static bool PlaySoundAndForget(string sType)
        {
            if (MixerMuted) return false;
            PlayedSounds.Add(sType);
            return true;
        }

        public static void PauseMixer() { IsMixerPaused = true; }
        public static void UnpauseMixer() { IsMixerPaused = false; }
        public static void PauseAllPlaylists() { ArePlaylistsPaused = true; }
        public static void UnpauseAllPlaylists() { ArePlaylistsPaused = false; }
    }

    /// <summary>
    /// Empty in this stub; in Master Audio this component plays playlists.
    /// </summary>
    public class PlaylistController : MonoBehaviour
    {
    }
}
