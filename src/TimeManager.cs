/*
 * Controls Time.timeScale for slow motion and pausing. DoSlowMotion drops the scale at once.
 * Update raises it back toward 1 over slowDownDuration seconds of real time, unless paused. Pause
 * and Unpause set the scale to 0 and 1 directly.
 */
using UnityEngine;


public class TimeManager : Manager<TimeManager>

{

    internal bool isIgnoreInvokeSlow;
    bool isPaused;

    float slowDownDuration = 3.0f;


    void Update() {

        if (isPaused) {
            return;
        }

        // This uses unscaled time so recovery is not slowed by the slow motion itself. From 0.1 it
        // gains 1/3 per real second and reaches 1 after about 2.7 seconds.
        Time.timeScale += (1f / slowDownDuration) * Time.unscaledDeltaTime;

        Time.timeScale = Mathf.Clamp(Time.timeScale, 0.0f, 1.0f);
        // The physics step follows the time scale and is 0.02 at normal speed.
        Time.fixedDeltaTime = Time.timeScale * .02f;

    }

    internal void DoSlowMotion(float slowDownFactor = 0.1f, bool hasZoomIn = true, bool isDeath = false) {
        if (isIgnoreInvokeSlow) {
            return;
        }

        // Slow motion is skipped entirely, with no sound or zoom, while the tutorial is
        // unfinished.
        if (!TutorialManager.IsTutorialDone) {
            return;
        }
        if (!isDeath) {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("attack_critical");
        }

        if(hasZoomIn) {
            Manager<CameraController>.Instance.ZoomIn();
        }
        Time.timeScale = slowDownFactor; //slowDownFactor = 0.1f by default
        Time.fixedDeltaTime = Time.timeScale * .02f;
    }

    internal bool IsSlowDown() {
        return (Time.timeScale < 1.0f && Time.timeScale > 0.0f);
    }

    internal void Pause() {

        isPaused = true;
        Time.timeScale = 0f;
    }

    internal void Unpause() {

        isPaused = false;
        Time.timeScale = 1f;
    }
}
