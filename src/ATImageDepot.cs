using UnityEngine;

public class ATImageDepot : MonoBehaviour {
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
