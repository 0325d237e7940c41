/*
 * Generic base of the screen and panel scripts, one of each per scene. Instance finds the one in
 * the loaded scenes on first use and keeps it until that object is destroyed. It never creates
 * one: it is null when the scene has none (GameplayScreen tests TutorialScreen.Instance, and
 * WorldAppearanceHandler tests Screen<TransitionPanel>.Instance). The type argument only names the
 * script that Instance looks up.
 */
using UnityEngine;

namespace UI.Abstract
{
    public abstract class Screen<T> : MonoBehaviour where T : Screen<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so after a scene change the next
                // scene's object is looked up again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
