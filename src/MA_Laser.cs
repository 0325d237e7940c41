/*
 * Moves the laser up at 10 units per second and destroys it above y = 7. When it hits a spawned
 * enemy, both are destroyed.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MA_Laser : MonoBehaviour {
	private Transform _trans;
	
	void Awake() {
		useGUILayout = false;
		_trans = transform;
	}

	void OnCollisionEnter(Collision collision) {
		// Unity gives instantiated copies a "(Clone)" suffix, so only spawned enemies match this
		// test.
		if (!collision.gameObject.name.StartsWith("Enemy(")) {
			return;
		}

	
	    Destroy(collision.gameObject);
		Destroy(gameObject);
	}

	void Update() {
		var motionThisFrame = (10f * AudioUtil.FrameTime);
		Vector3 pos = _trans.position;
		pos.y += motionThisFrame;
		_trans.position = pos;
		if (_trans.position.y > 7f) {
			Destroy(gameObject);
		}
	}
}
