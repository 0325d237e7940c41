/*
 * Checks every frame and destroys its GameObject once the ParticleSystem on the same object is no
 * longer alive.
 */
using UnityEngine;

public class MA_DestroyFinishedParticle : MonoBehaviour {
	private ParticleSystem particles;

	void Awake() {
		useGUILayout = false;
		particles = GetComponent<ParticleSystem>();
	}

	void Update() {
		if (!particles.IsAlive()) {
			Destroy(gameObject);
		}
	}
}
