/*
 * Holds an explosion prefab and tests trigger contacts for layer 9.
 */
using UnityEngine;

public class Orb_Explode : MonoBehaviour {
	public GameObject orbExplosion;
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.layer == 9) {
		}
	}
}
