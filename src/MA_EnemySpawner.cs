/*
 * While spawnerEnabled is set, spawns one or two Enemy copies near the spawner every 0.3 to 0.7
 * seconds.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MA_EnemySpawner : MonoBehaviour {
	public GameObject Enemy;
	public bool spawnerEnabled = false;

	private Transform trans;
	private float nextSpawnTime;

	void Awake() {
		useGUILayout = false;
		trans = transform;
		nextSpawnTime = AudioUtil.Time + UnityEngine.Random.Range(0.3f, 0.7f);
	}

	void Update() {
		if (!spawnerEnabled) {
			return;
		}
		if (Time.time >= nextSpawnTime) {
			var clonePos = trans.position;
			var numClones = UnityEngine.Random.Range(1, 3);
			for (int i = 0; i < numClones; i++) {
				// Each clone is offset from the previous clone's x, not from the spawner's, so a
				// second clone can land up to 12 units away.
				clonePos.x = UnityEngine.Random.Range(clonePos.x - 6, clonePos.x + 6);
				Instantiate(Enemy, clonePos, Enemy.transform.rotation);
			}
			nextSpawnTime = AudioUtil.Time + UnityEngine.Random.Range(0.3f, 0.7f);
		}
	}
}
