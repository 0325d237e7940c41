/*
 * Runs the sky dragon special attack. Awake finds the object tagged SkyDragon, caches its
 * transform and behaviour, and calls Disable on it. Initialize resets the power type, state and
 * IsFullPower. The parameterless SetSkyDragonPower maps the equipped dragon item code to a power
 * type and hands it to the overload. The overload activates the dragon, keeps the type, plays the attack sound,
 * sets the animator bool named after the type and spawns the attack particle at the player. While
 * the dragon is active, Update derives PowerOn or PowerOff from the animator's layer-0 state.
 */
using UnityEngine;

using DarkTonic.MasterAudio;


public class SkyDragonPowerManager : Manager<SkyDragonPowerManager>

{

    SkyDragonBehaviour skyDragonBehaviour;



    internal int SkyDragonPowerMaxAmount { get; set; }

    internal int SkyDragonPowerAmount { get; set; }



    internal SkyDragonPowerType skyDragonPowerType;

    internal SkyDragonPowerState skyDragonPowerState;

    internal GameObject SkyDragon { get; private set; }

    internal Transform SkyDragonTransform { get; private set; }



    internal bool IsFullPower { get; set; }



    void Awake() {

        // Awake needs an object tagged SkyDragon in the scene. Without one, FindGameObjectWithTag
        // returns null and the next line throws.
        SkyDragon = GameObject.FindGameObjectWithTag("SkyDragon");

        SkyDragonTransform = SkyDragon.transform;

        skyDragonBehaviour = SkyDragon.GetComponent<SkyDragonBehaviour>();

        skyDragonBehaviour.Disable();

    }



    internal void Initialize() {

        skyDragonPowerType = SkyDragonPowerType.None;
        skyDragonPowerState = SkyDragonPowerState.PowerOff;

        IsFullPower = false;

    }


    void Update()
    {

        // The state is only refreshed while the dragon is active, and keeps its last value
        // otherwise.
        if (SkyDragon.activeInHierarchy) {

            // Only the three fly states count as PowerOff. Every other layer-0 state, such as an
            // attack animation, reports PowerOn.
            if (skyDragonBehaviour.skyDragonAnimator.GetCurrentAnimatorStateInfo(0).IsName("fly out") ||
                skyDragonBehaviour.skyDragonAnimator.GetCurrentAnimatorStateInfo(0).IsName("fly in") ||
                skyDragonBehaviour.skyDragonAnimator.GetCurrentAnimatorStateInfo(0).IsName("fly")
            ) {
                skyDragonPowerState = SkyDragonPowerState.PowerOff;
            } else {
                skyDragonPowerState = SkyDragonPowerState.PowerOn;
            }
        }
    }

    internal void SetSkyDragonPower()
    {

		switch (Singleton<UserDataManager>.Instance.dragonEquip.equippedItemCode) {
			case "dragonroar":
				SetSkyDragonPower(SkyDragonPowerType.Roar);
			break;

			case "wingblast":
                SetSkyDragonPower(SkyDragonPowerType.WingBlast);
			break;

			case "firebreath":
                SetSkyDragonPower(SkyDragonPowerType.Flame);
			break;

			// Any code not listed above, including an unset one, selects TailSwipe.
			default:
                SetSkyDragonPower(SkyDragonPowerType.TailSwipe);
			break;

        }
        
    }

    internal void SetSkyDragonPower(SkyDragonPowerType skyDragonPowerType)

    {

        // A call while the dragon is already active does nothing, so a new attack starts only
        // after SkyDragon becomes inactive again.
        if (!SkyDragon.activeInHierarchy) {
			SkyDragon.SetActive(true);
			this.skyDragonPowerType = skyDragonPowerType;
			switch (skyDragonPowerType) {
				case SkyDragonPowerType.TailSwipe:
					MasterAudio.PlaySoundAndForget("skydragon_attack_tailswipe");
					// The animator parameter name is the enum member's name, such as "TailSwipe",
					// so renaming a member requires renaming the animator parameter too.
					skyDragonBehaviour.skyDragonAnimator.SetBool(skyDragonPowerType.ToString(), true);
				Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Dragon, "tailswipe", Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform, Quaternion.identity);
				
				break;

				case SkyDragonPowerType.Roar:
					MasterAudio.PlaySoundAndForget("skydragon_attack_roar");
					skyDragonBehaviour.skyDragonAnimator.SetBool(skyDragonPowerType.ToString(), true);
				Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Dragon, "dragonroar", Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform, Quaternion.identity);


				break;

				case SkyDragonPowerType.WingBlast:
					MasterAudio.PlaySoundAndForget("skydragon_attack_wingflap_wind");
					skyDragonBehaviour.skyDragonAnimator.SetBool(skyDragonPowerType.ToString(), true);
				Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Dragon, "wingblast", Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform, Quaternion.identity);

				break;

				// SkyDragonPowerType.None matches no case, so the dragon is activated with no
				// sound, animator flag or particle.
				case SkyDragonPowerType.Flame:
					MasterAudio.PlaySoundAndForget("skydragon_firebreath");
					skyDragonBehaviour.skyDragonAnimator.SetBool(skyDragonPowerType.ToString(), true);
				Singleton<CombatParticleSpawnManager>.Instance.Spawn(ParticleGroup.Dragon, "firebreath", Singleton<PlayerBehaviour>.Instance.PlayerControl.PlayerTransform, Quaternion.identity);

				break;
    }

        }
    }
}
