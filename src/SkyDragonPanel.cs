/*
 * Tracks sky dragon power on the HUD. Callers add power through UpdateSkyDragonPowerAmount, which
 * raises the shared amount on SkyDragonPowerManager, sends an orb effect from a world position to
 * the button, redraws the fill and enables the button once the amount reaches the maximum. While
 * power is full, a pooled power-full particle sits on the button, and IsFullPower limits the full
 * sound and particle to one play per charge. Clicking the button runs ActivateSkyDragonPower,
 * which swaps that particle for a consume particle, fires the power and the player jump, and then
 * zeroes the amount. Each of the two pooled particle fields is returned before the other one is
 * spawned.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Sky dragon panel. This script takes care of the VFX and mechanics for the sky dragon powers
/// </summary>
public class SkyDragonPanel : Singleton<SkyDragonPanel>
{
    /// <summary>
    /// The fill is drawn as 1 minus the power ratio, so it is fully filled at zero power and empty
    /// at maximum power.
    /// </summary>
    [SerializeField]
    private Image skyDragonFill;
    [SerializeField]
    internal Button skyDragonButton;
    public GameObject testPrefab;
    public DragonPowerConfig dragonPowerConfig;
    public GameObject fullPowerParticle;

    /// <summary>
    /// Holds the pooled effect shown on the button while power is full, and is null when none is
    /// out. The null check in SpawnPowerFullParticle relies on this to spawn only one instance per
    /// charge.
    /// </summary>
    private GameObject powerFullParticle;
    /// <summary>
    /// Holds the pooled effect left on the button after activation. It is returned to the pool as
    /// soon as the power-full effect is spawned.
    /// </summary>
    private GameObject powerConsumeParticle;

    [SerializeField]
    private SkyDragonPowerType equippedSkyDragonPower = SkyDragonPowerType.TailSwipe;

    private void Start()
    {
        // Clicks reach activation only while the button is interactable, which
        // UpdateSkyDragonPowerAmount and ResetSkyDragon set from the power amount.
        skyDragonButton.onClick.AddListener(ActivateSkyDragonPower);
    }

    public void Initialize()
    {
        ResetSkyDragon();
    }

    public void SpawnOrb(Transform fromTransform)
    {
        // The coroutine runs on this component, so Unity stops it if this object is deactivated
        // before the orb finishes.
        StartCoroutine(DelaySpawnOrb(fromTransform));
    }

    private IEnumerator DelaySpawnOrb(Transform fromTransform)
    {
        float delay = dragonPowerConfig.orbParticleConfig.delay;
        yield return new WaitForSeconds(delay);

        // The orb starts 1 unit above and 1 unit behind the source, projected through the main
        // camera. The target is the button projected through the UI camera. Both points end up in
        // screen space, so ScreenSpaceManager can move the orb between them.
        Vector3 fromScreenSpace = Manager<CameraController>.Instance.MainCamera.WorldToScreenPoint(fromTransform.position + Vector3.up - fromTransform.forward);
        Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(skyDragonButton.transform.position);

        float force = dragonPowerConfig.orbParticleConfig.force;
        float duration = dragonPowerConfig.orbParticleConfig.duration;

        // The end effect starts now with a delay equal to the flight time, so it appears at the
        // button just as the orb arrives. For example, with a duration of 0.8 both happen 0.8 s
        // from here.
        StartCoroutine(SpawnEndOrb(duration));

        // The orb is spawned at the origin because MoveTowards does the placement.
        GameObject go = Manager<PoolManager>.Instance.ReuseObject(dragonPowerConfig.orbParticleConfig.prefab
            , Vector3.zero
            , Quaternion.identity);

        CombatParticleSpawnManager.PlayParticles(go);

        Singleton<ScreenSpaceManager>.Instance.MoveTowards(go.transform, fromScreenSpace, toScreenSpace, force, duration);

        yield return new WaitForSeconds(duration);

        // The orb goes back to the pool once its flight time has passed.
        Manager<PoolManager>.Instance.ReturnObject(go);
    }

    private IEnumerator SpawnEndOrb(float delay)
    {
        yield return new WaitForSeconds(delay);

        Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(skyDragonButton.transform.position);

        GameObject go = Manager<PoolManager>.Instance.ReuseObject(dragonPowerConfig.orbParticleConfig.endPrefab
            , Vector3.zero
            , Quaternion.identity);

        // The lifetime returned by PlayParticles sets how long to wait before this effect goes
        // back to the pool.
        float duration = CombatParticleSpawnManager.PlayParticles(go);

        Singleton<ScreenSpaceManager>.Instance.MoveTo(go.transform, toScreenSpace);

        yield return new WaitForSeconds(duration);

        Manager<PoolManager>.Instance.ReturnObject(go);
    }

    /// <summary>
    /// Adds gained sky dragon power and updates the fill and the button state
    /// </summary>
    /// <param name="skyDragonGainedPower">Sky dragon acquired power.</param>
    internal void UpdateSkyDragonPowerAmount(int skyDragonGainedPower, Transform sourceTransform = null)
    {
        // Power is added only while the amount is below the maximum, so gains at full power are
        // dropped and spawn no orb. The sum is not capped: 90 + 20 with a maximum of 100 gives
        // 110.
        if (Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount < Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount)
        {
            Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount += skyDragonGainedPower;

            if (sourceTransform)
            {
                SpawnOrb(sourceTransform);
            }
        }

        // The float cast avoids integer division. With 30 of 100, the ratio is 0.3 and the fill is
        // 0.7; at 100 of 100, the fill is 0.
        skyDragonFill.fillAmount = 1 - ((float)(Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount) / Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount);

        //Button is enabled only when power is full
        if (skyDragonButton.interactable = Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount >= Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount)
        {
            // activate
            if (!Manager<SkyDragonPowerManager>.Instance.IsFullPower)
            {
                // IsFullPower is still false only on the first full update after a charge, so the
                // sound and particle play once. ActivateSkyDragonPower clears the flag again.
                MasterAudio.PlaySoundAndForget("skydragon_power_full");
                fullPowerParticle.SetActive(true);
                Manager<SkyDragonPowerManager>.Instance.IsFullPower = true;
            }

            // spawn particle
            SpawnPowerFullParticle();
        }
    }

    /// <summary>
    /// This runs on every update while power is full, and the null check keeps a single instance on
    /// the button.
    /// </summary>
    private void SpawnPowerFullParticle()
    {
        if (powerConsumeParticle != null)
        {
            Manager<PoolManager>.Instance.ReturnObject(powerConsumeParticle);
            powerConsumeParticle = null;
        }

        if (powerFullParticle == null)
        {
            Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(skyDragonButton.transform.position);

            powerFullParticle = Manager<PoolManager>.Instance.ReuseObject(dragonPowerConfig.powerFullPrefab
            , Vector3.zero
            , Quaternion.identity);

            CombatParticleSpawnManager.PlayParticles(powerFullParticle);
            Singleton<ScreenSpaceManager>.Instance.MoveTo(powerFullParticle.transform, toScreenSpace);
        }
    }

    /// <summary>
    /// This mirrors SpawnPowerFullParticle: it returns the full effect and spawns the consume
    /// effect once. The consume effect stays until the next full charge replaces it.
    /// </summary>
    private void SpawnPowerConsume()
    {
        if (powerFullParticle != null)
        {
            Manager<PoolManager>.Instance.ReturnObject(powerFullParticle);
            powerFullParticle = null;
        }

        if (powerConsumeParticle == null)
        {
            Vector3 toScreenSpace = Manager<CameraController>.Instance.UICamera.WorldToScreenPoint(skyDragonButton.transform.position);

            powerConsumeParticle = Manager<PoolManager>.Instance.ReuseObject(dragonPowerConfig.powerConsumePrefab
            , Vector3.zero
            , Quaternion.identity);

            CombatParticleSpawnManager.PlayParticles(powerConsumeParticle);
            Singleton<ScreenSpaceManager>.Instance.MoveTo(powerConsumeParticle.transform, toScreenSpace);
        }
    }

    /// <summary>
    /// Resets all neccessary sky dragon related fields 
    /// </summary>
    private void ResetSkyDragon()
    {
        // Zeroing the amount makes the comparison below false whenever the maximum is above zero,
        // which disables the button.
        Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount = 0;
        skyDragonFill.fillAmount = 1;
        skyDragonButton.interactable = Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerAmount >= Manager<SkyDragonPowerManager>.Instance.SkyDragonPowerMaxAmount;
    }

    /// <summary>
    /// Function to be called when sky dragon power is active
    /// </summary>
    public void ActivateSkyDragonPower()
    {
        // The guards run in order: the intro must be done, an unfinished tutorial must be at step
        // 15, and the player must not be dead. Failing any of them returns with no effect.
        if (!Singleton<PlayerBehaviour>.Instance.IsIntroDone)
        {
            return;
        }

        // We need the player to finish tutorial 15 in order to play this function
        if (!TutorialManager.IsTutorialDone) // if you are in tutorial
        {
            // During the tutorial, only step 15 allows activation, and activating then hides that
            // step.
            if (UI.Abstract.Screen<TutorialScreen>.Instance.CurrentTutorialIndex != 15) // if tutorial is not yet done
            {
                return;
            }
            else
            {
                UI.Abstract.Screen<TutorialScreen>.Instance.HideCurrentTutorial(UI.Abstract.Screen<TutorialScreen>.Instance.CurrentTutorialIndex); // show next tutorial
            }
        }

        // The Death animator bool blocks activation while the player is dying or dead.
        if (Singleton<PlayerBehaviour>.Instance.CharacterAnimator.GetBool("Death"))
        {
            return;
        }

        // The power amount is not checked here. The button's interactable state is the only gate
        // for clicks.
        SpawnPowerConsume();

        MasterAudio.PlaySoundAndForget("skydragon_appear_leave");

        // Clearing the flag lets the next full charge play the full sound and particle again.
        Manager<SkyDragonPowerManager>.Instance.IsFullPower = false;

        fullPowerParticle.SetActive(false);

        Manager<SkyDragonPowerManager>.Instance.SetSkyDragonPower();
        Singleton<PlayerBehaviour>.Instance.PlayerJumpOut();
        // Reset runs last, leaving the amount at zero, the fill full and the button disabled.
        ResetSkyDragon();
    }
}
