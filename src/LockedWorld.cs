/*
 * Shows the unlocked-world panel's flash image and, 0.2 seconds later, opens that panel with an
 * "UNLOCKED NEW WORLD!" message, an OK button and an empty callback.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class LockedWorld : MonoBehaviour
{

    void UnlockWorldComplete()
    {
        Manager<UnlockedWorldPanel>.Instance.flashImage.gameObject.SetActive(true);
        StartCoroutine(ShowUnlockedWorld());
    }

    IEnumerator ShowUnlockedWorld()
    {
        yield return new WaitForSeconds(0.2f);
        Manager<UnlockedWorldPanel>.Instance.Show(
            new PopupMessage(string.Empty, "UNLOCKED NEW WORLD!", "OK"),
            () => { },
            null
        );
    }
}
