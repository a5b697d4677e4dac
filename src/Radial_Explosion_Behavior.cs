/*
 * Drifts in a straight line at a random angle between minAngle and maxAngle. After explodeTime, or
 * on touching layer 12 or 13, it spawns numExplosives copies of mediumRadialExplosive fanned out
 * by angleBetweenExplosives, then destroys itself.
 */
using UnityEngine;

public class Radial_Explosion_Behavior : MonoBehaviour {
  
	[SerializeField]	private float speed;
	[SerializeField]	private float minAngle;
	[SerializeField]	private float maxAngle;

	[SerializeField]	private int numExplosives;
	[SerializeField]	private float angleBetweenExplosives;
	[SerializeField]	private float explodeTime;
	private float explosionTime;
	public GameObject mediumRadialExplosive;

	private GameObject go;
	private float angle;
	private float xVelocity;
	private float yVelocity;
	private float explodeAngle;
	private bool exploded;

    // Use this for initialization
    void Start () {
	    explosionTime = explodeTime + Time.time;
		// The int overload of Random.Range gives a whole-degree start angle from 0 to 359 for the
		// first fragment.
		explodeAngle = Random.Range(0,360);
		angle = Random.Range(minAngle,maxAngle);
		// Splits speed into components, for example speed 2 at 90° gives (0, 2).
		xVelocity = speed*Mathf.Cos(angle *Mathf.Deg2Rad);
		yVelocity = speed*Mathf.Sin(angle *Mathf.Deg2Rad);
	}
	
	// Update is called once per frame
	void Update () {
		if (explosionTime < Time.time && !exploded)
		{
			for (int i = 0; i < numExplosives; i++)
			{
				go = Instantiate(mediumRadialExplosive,transform.position, Quaternion.identity);
				go.GetComponent<Rigidbody2D>().velocity = new Vector2(speed*Mathf.Cos(explodeAngle *Mathf.Deg2Rad), speed*Mathf.Sin(explodeAngle *Mathf.Deg2Rad));
                // Each fragment turns by angleBetweenExplosives, so 8 fragments at 45° form a full
                // ring.
                explodeAngle += angleBetweenExplosives;
			}
			// exploded stops a second burst before Destroy takes effect at the end of the frame.
			exploded = true;
			Destroy(gameObject);
		}
		else
		{
			// Translate here moves in the object's local space.
			transform.Translate(xVelocity * Time.deltaTime, yVelocity * Time.deltaTime, 0);
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if ((col.gameObject.layer == 12 || col.gameObject.layer == 13) && !exploded)
		{
			for (int i = 0; i < numExplosives; i++)
			{
				go = Instantiate(mediumRadialExplosive,transform.position, Quaternion.identity);
				go.GetComponent<Rigidbody2D>().velocity = new Vector2(speed*Mathf.Cos(explodeAngle *Mathf.Deg2Rad), speed*Mathf.Sin(explodeAngle *Mathf.Deg2Rad));	
                explodeAngle += angleBetweenExplosives;
			}
			exploded = true;
			Destroy(gameObject);
		}
	}

}
