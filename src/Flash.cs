/*
 * Deactivates its own GameObject when the private FlashComplete method runs.
 */
using UnityEngine;

public class Flash : MonoBehaviour {
	private void FlashComplete(){
		gameObject.SetActive (false);
	}
}
