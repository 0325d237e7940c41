/*
 * Reactivates Player one second after it is first seen inactive.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MA_PlayerSpawnerControl : MonoBehaviour {
	public GameObject Player;
	private float nextSpawnTime;

	void Awake() {
		useGUILayout = false;
		// A value of -1 means no respawn is scheduled. The first inactive frame sets the time, and
		// reactivation resets it to -1.
		nextSpawnTime = -1f;
	}

	bool PlayerActive {
		get {
			return Player.activeInHierarchy;
		} 
	}
	
	void Update() {
		if (!PlayerActive) {
			if (nextSpawnTime < 0f) {
				nextSpawnTime = AudioUtil.Time + 1;
			}
			if (AudioUtil.Time >= nextSpawnTime) {
				Player.SetActive(true);
				nextSpawnTime = -1f;
			}
		}
	}
}
