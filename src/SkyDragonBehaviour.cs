/*
 * Caches its animator whenever it is enabled; PowerOff plays the leave sound and lands the player
 * through PlayerGoBack.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class SkyDragonBehaviour : MonoBehaviour
{
    internal Animator skyDragonAnimator;

    private void OnEnable()
    {
        skyDragonAnimator = GetComponent<Animator>();
    }

    internal void Disable() => gameObject.SetActive(false);

    void PowerOff()
    {
        MasterAudio.PlaySoundAndForget("skydragon_appear_leave", 1f);
        Singleton<PlayerBehaviour>.Instance.PlayerGoBack();
    }
}
