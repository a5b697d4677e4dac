/*
 * An explosive that bursts after explodeTime seconds, or earlier on touching layer 12 or 13, into
 * numExplosives small explosives. They are fired at speed in directions spaced
 * angleBetweenExplosives degrees apart from a random starting angle, and then the explosive
 * destroys itself.
 */
using UnityEngine;

public class Medium_Radial_Explosion_Behavior : MonoBehaviour {
	public GameObject smallRadialExplosive;
	
	[SerializeField]
	private float speed;
	[SerializeField]
	private int numExplosives; //should divide evenly into 360
	[SerializeField]
	private float angleBetweenExplosives; //should be ---> angle % numExplosives = 0
	[SerializeField]
	private float explodeTime;

	private GameObject go;
	private float explosionTime;
	private float explodeAngle;
	private bool exploded;

	// Use this for initialization
	void Start () {
		explosionTime = explodeTime + Time.time;
		// The int overload of Random.Range gives a whole-degree start from 0 to 359.
		explodeAngle = Random.Range (0, 360);
	}
	
	// Update is called once per frame
	void Update () {
		// exploded blocks a second burst from the trigger handler, since Destroy only takes effect
		// at the end of the frame. E.g. 8 explosives 45° apart, starting at 10°, fly at 10°, 55°,
		// … 325°.
		if (explosionTime < Time.time && !exploded) {
			for (int i = 0; i < numExplosives; i++) {
				go = Instantiate (smallRadialExplosive, transform.position, Quaternion.identity);
				go.GetComponent<Rigidbody2D> ().velocity = new Vector2 (speed * Mathf.Cos (Mathf.Deg2Rad * explodeAngle), speed * Mathf.Sin (Mathf.Deg2Rad * explodeAngle));
				explodeAngle = explodeAngle + angleBetweenExplosives;
			}
			exploded = true;
			Destroy (this.gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if((col.gameObject.layer == 12 || col.gameObject.layer == 13) && !exploded) {
			for (int i = 0; i < numExplosives; i++) {
				go = Instantiate (smallRadialExplosive, transform.position, Quaternion.identity);
				go.GetComponent<Rigidbody2D> ().velocity = new Vector2 (speed * Mathf.Cos (Mathf.Deg2Rad * explodeAngle), speed * Mathf.Sin (Mathf.Deg2Rad * explodeAngle));
				explodeAngle = explodeAngle + angleBetweenExplosives;
			}
			exploded = true;
			Destroy (this.gameObject);
		}
	}
}
