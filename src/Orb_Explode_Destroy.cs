using UnityEngine;

/// <summary>
/// Removes the orb explosion effect two seconds after it spawns.
/// </summary>
public class Orb_Explode_Destroy : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Destroy(this.gameObject, 2f);
	}
}
