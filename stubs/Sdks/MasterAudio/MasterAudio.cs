// Stand-in for DarkTonic's MasterAudio sound plugin: there is no audio device here, so playing or
// stopping a sound only writes the sound's name to the log.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null,
            float delaySoundTime = 0f, string variationName = null)
        {
            Debug.Log("MasterAudio: play " + sType);
        }

        public static void StopAllOfSound(string sType)
        {
            Debug.Log("MasterAudio: stop all of " + sType);
        }
    }
}
