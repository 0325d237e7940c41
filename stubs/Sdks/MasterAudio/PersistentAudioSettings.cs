// Stand-in for MasterAudio's PersistentAudioSettings: the music and mixer volumes the player chose,
// kept in the engine's PlayerPrefs (null until first set, like the plugin).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class PersistentAudioSettings
    {
        private const string MusicVolumeKey = "MA_MusicVolume";
        private const string MixerVolumeKey = "MA_MixerVolume";

        public static float? MusicVolume
        {
            get { return Read(MusicVolumeKey); }
            set { Write(MusicVolumeKey, value); }
        }

        public static float? MixerVolume
        {
            get { return Read(MixerVolumeKey); }
            set { Write(MixerVolumeKey, value); }
        }

        private static float? Read(string key)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return PlayerPrefs.GetFloat(key);
        }

        private static void Write(string key, float? value)
        {
            if (value.HasValue)
            {
                PlayerPrefs.SetFloat(key, value.Value);
            }
            else
            {
                PlayerPrefs.DeleteKey(key);
            }
        }
    }
}
