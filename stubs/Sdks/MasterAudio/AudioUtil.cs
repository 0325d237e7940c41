// Stand-in for MasterAudio's AudioUtil time helpers: they follow the engine's clock.
namespace DarkTonic.MasterAudio
{
    public static class AudioUtil
    {
        public static float Time
        {
            get { return UnityEngine.Time.time; }
        }

        public static float FrameTime
        {
            get { return UnityEngine.Time.deltaTime; }
        }
    }
}
