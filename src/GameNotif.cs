/*
 * Shows a short notification with the world's key image and upper-cased text, spawns a key orb in
 * the gameplay panel, and hides the notification again after five real-time seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DarkTonic.MasterAudio;

public class GameNotif : Manager<GameNotif>
{
	public GameObject gameNotifHolder;
	public Image gameNotifKeyImage;
	public Text gameNotifText;
	public Animator gameNotifAnimator;
	private Coroutine hideCoroutine;


	void Start()
	{
		gameNotifHolder.SetActive (false);
	}


	// Show Game Notif Panel
	public void ShowGameNotifPanel(string notif)
	{
		gameNotifAnimator.SetTrigger("Trans_In");
		if(WorldManager.Instance.KeyImage)
			gameNotifKeyImage.sprite = WorldManager.Instance.KeyImage;
		gameNotifText.text = notif.ToUpper();
		
		GameplayScreen.Instance.gameplayPanel.SpawnKeyOrb();
		// Stopping the previous timer means a repeated notification gets its full five seconds
		// before Trans_Out.
		if (hideCoroutine != null) StopCoroutine(hideCoroutine);
		hideCoroutine = StartCoroutine(HideGameNotifCoroutine());
	}

	public void HideGameNotifPanel()
	{
		gameNotifAnimator.SetTrigger("Trans_Out");
		
	}

	private IEnumerator HideGameNotifCoroutine()
	{
		yield return new WaitForSecondsRealtime(5);
		HideGameNotifPanel();
	}
}
