// Stand-in for the MasterAudio plug-in (DarkTonic.MasterAudio), a plain audio stand-in: PlaySound prints
// "♪ name" unless its group is muted; a group exists once named; muting and the playlist keep a state
// that the host shows; a scene's PlaylistController starts the playlist when the scene loads.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio {
    public class MasterAudioGroup {
        public string name;
        public bool isMuted;
    }

    public static class MasterAudio {
        static readonly Dictionary<string, MasterAudioGroup> groups = new Dictionary<string, MasterAudioGroup>();

        public static bool PlaylistMuted { get; private set; }
        public static bool PlaylistStopped { get; internal set; }

        public static IEnumerable<MasterAudioGroup> Groups { get { return groups.Values; } }

        public static MasterAudioGroup GrabGroup(string sType, bool logIfMissing = true) {
            if (!groups.TryGetValue(sType, out MasterAudioGroup group)) {
                group = new MasterAudioGroup { name = sType };
                groups[sType] = group;
            }
            return group;
        }

        public static void PlaySound(string sType) {
            if (!GrabGroup(sType).isMuted) Console.WriteLine("♪ " + sType);
        }

        public static void MuteGroup(string sType) { GrabGroup(sType).isMuted = true; }
        public static void UnmuteGroup(string sType) { GrabGroup(sType).isMuted = false; }
        public static void PauseSoundGroup(string sType) { GrabGroup(sType); }
        public static void MutePlaylist() { PlaylistMuted = true; }
        public static void UnmutePlaylist() { PlaylistMuted = false; }
        public static void StopPlaylist() { PlaylistStopped = true; }

        internal static void Reset() {
            groups.Clear();
            PlaylistMuted = false;
            PlaylistStopped = false;
        }
    }

    public class PlaylistController : UnityEngine.MonoBehaviour {
        void Awake() { MasterAudio.PlaylistStopped = false; }
    }
}
