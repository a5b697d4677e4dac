/*
 * Spawns three orbs per SpawnOrbs call. In the tutorial they go at three fixed points. Otherwise
 * one goes at a random point in sector 1 or 2, one in sector 4 and one in sector 5 or 6, each
 * point uniform within that sector's min and max X and Y.
 */
using UnityEngine;

public class Orb_Spawner : MonoBehaviour {
	public GameObject orb;

	[SerializeField]
	private float minSector1X;
	[SerializeField]
	private float maxSector1X;
	[SerializeField]
	private float minSector1Y;
	[SerializeField]
	private float maxSector1Y;
	[SerializeField]
	private float minSector2X;
	[SerializeField]
	private float maxSector2X;
	[SerializeField]
	private float minSector2Y;
	[SerializeField]
	private float maxSector2Y;
	[SerializeField]
	private float minSector4X;
	[SerializeField]
	private float maxSector4X;
	[SerializeField]
	private float minSector4Y;
	[SerializeField]
	private float maxSector4Y;
	[SerializeField]
	private float minSector5X;
	[SerializeField]
	private float maxSector5X;
	[SerializeField]
	private float minSector5Y;
	[SerializeField]
	private float maxSector5Y;
	[SerializeField]
	private float minSector6X;
	[SerializeField]
	private float maxSector6X;
	[SerializeField]
	private float minSector6Y;
	[SerializeField]
	private float maxSector6Y;

	public void SpawnOrbs() {
		if (Tutorial.tutorial) {
			Instantiate (orb, new Vector3(150, 70, 0), Quaternion.identity);
			Instantiate (orb, new Vector3(-150, 70, 0), Quaternion.identity);
			Instantiate (orb, new Vector3(0, -100, 0), Quaternion.identity);
		} else {
			// Random.value lies in [0, 1], so each of the two sectors is picked about half the
			// time; the same coin flip is used below for sectors 5 and 6.
			if (Random.value < .5) {
				Instantiate (orb, new Vector3 (Random.Range (minSector1X, maxSector1X),
					Random.Range (minSector1Y, maxSector1Y), 0), Quaternion.identity);	
			} else {
				Instantiate (orb, new Vector3 (Random.Range (minSector2X, maxSector2X),
					Random.Range (minSector2Y, maxSector2Y), 0), Quaternion.identity);
			}
			// Sector 4 gets an orb on every non-tutorial call.
			Instantiate (orb, new Vector3 (Random.Range (minSector4X, maxSector4X),
				Random.Range (minSector4Y, maxSector4Y), 0), Quaternion.identity);
			if (Random.value < .5) {
				Instantiate (orb, new Vector3 (Random.Range (minSector5X, maxSector5X),
					Random.Range (minSector5Y, maxSector5Y), 0), Quaternion.identity);
			} else {
				Instantiate (orb, new Vector3 (Random.Range (minSector6X, maxSector6X),
					Random.Range (minSector6Y, maxSector6Y), 0), Quaternion.identity);
			}
		}
	}
}
