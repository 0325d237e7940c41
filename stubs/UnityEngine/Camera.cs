// Stand-in for the engine's Camera, Canvas and CanvasGroup: plain settings, nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;

        // The enabled camera tagged MainCamera; the stand-in falls back to any enabled camera.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Object o in Engine.FindAll(typeof(Camera), false, false))
                {
                    Camera c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }

        // No projection: world and screen coordinates are taken as the same.
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
