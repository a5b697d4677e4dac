/*
 * Aims once at the player's position when spawned, then flies straight at seekSpeed until
 * destroyTime passes or it touches layer 13.
 */
using UnityEngine;

public class Seek_Behavior : MonoBehaviour {
	[SerializeField]	private float seekSpeed;
	[SerializeField]	private float destroyTime;
	private Transform player;
	private Vector3 dist;
	// Use this for initialization
	void Start () {
        player = GameObject.FindWithTag("Player").transform;
		// The direction is fixed at spawn and normalized, so speed doesn't depend on distance.
		dist = player.position - transform.position;
		dist.Normalize();
		Destroy(gameObject,destroyTime);
	}
	
	// Update is called once per frame
	void Update () {
		transform.position += new Vector3(dist.x * seekSpeed * Time.deltaTime, dist.y * seekSpeed * Time.deltaTime, 0);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.layer == 13)
			Destroy(gameObject);
	}
}
