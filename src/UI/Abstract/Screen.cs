/*
 * Generic base of the screen and panel scripts, one of each per scene. Instance is Manager<T>'s:
 * it is null when the scene has none (GameplayScreen tests TutorialScreen.Instance, and
 * WorldAppearanceHandler tests Screen<TransitionPanel>.Instance). The type argument only names the
 * script that Instance looks up.
 */
namespace UI.Abstract
{
    public abstract class Screen<T> : Manager<T> where T : Screen<T>
    {
    }
}
