/*
 * A meteor that moves at constant speed toward a random point near the Stage object. On touching
 * layer 12, or layer 13 once waitTime has run down, it destroys itself and spawns small meteors,
 * using the true-wraith count when Game_Flow.trueWraithMode is set.
 */
using UnityEngine;

public class Large_Meteor_Behavior : MonoBehaviour {
	public GameObject smallMeteor;

	[SerializeField]
	private float speed;
	[SerializeField]
	private int smallMeteorsToSpawn;
	[SerializeField]
	private int smallMeteorsToSpawnTW;
	[SerializeField]
	private float minX;
	[SerializeField]
	private float maxX;
	[SerializeField]
	private float waitTime;

	private GameObject stage;
	private Vector3 target;
	private Vector3 dist;

	// Use this for initialization
	void Start () {
		stage = GameObject.FindWithTag("Stage");

		if (stage != null) {
			target = new Vector3(stage.transform.position.x + Random.Range(minX, maxX), stage.transform.position.y, stage.transform.position.z);
		} else {
			// Without a Stage object the target falls back to y -160 at a random x in the same
			// range.
			target = new Vector3(Random.Range(minX, maxX), -160, 0);
		}

	}
	
	// Update is called once per frame
	void Update () {
		waitTime -= Time.deltaTime;
		dist = target - transform.position;
		// Normalizing makes speed a units-per-second rate, independent of how far away the target
		// is.
		dist.Normalize();
		transform.Translate(dist.x * speed * Time.deltaTime, dist.y * speed * Time.deltaTime, 0);
	}

	void OnTriggerEnter2D(Collider2D col) {
		if(col.gameObject.layer == 12) {
			// Destroy takes effect at the end of the frame, so transform.position is still valid
			// for the spawns below.
			Destroy(this.gameObject);

			if (Game_Flow.trueWraithMode) {
				for (int k = 0; k < smallMeteorsToSpawnTW;k++) {
					Instantiate (smallMeteor, transform.position, Quaternion.identity);
				}
			} else {
				for (int i = 0; i < smallMeteorsToSpawn; i++) {
					Instantiate (smallMeteor, transform.position, Quaternion.identity);
				}
			}
		}
		if (waitTime < 0 && col.gameObject.layer == 13) {
			Destroy(this.gameObject);

			if (Game_Flow.trueWraithMode) {
				for (int k = 0; k < smallMeteorsToSpawnTW;k++) {
					Instantiate (smallMeteor, transform.position, Quaternion.identity);
				}
			} else {
				for (int j = 0; j < smallMeteorsToSpawn; j++) {
					Instantiate (smallMeteor, transform.position, Quaternion.identity);
				}
			}
		}
	}
}
