/*
 * Orbits a spike around the boss for a random time, detaches and waits, then flies in a straight
 * line toward where the player was and is removed after destroyTime.
 */
using UnityEngine;

public class Rotate_and_Seek : MonoBehaviour {
	[SerializeField]	private float rotationSpeed;
	[SerializeField]	private float seekSpeed;
	[SerializeField]	private float minStopTime;
	[SerializeField]	private float maxStopTime;
	[SerializeField]	private float seekTime;
	[SerializeField]	private float destroyTime;
	public Animator anim;
	private Transform player;
	private Transform boss;
	private Vector3 playerPos;
	private Vector3 dist;
	/// <summary>
	/// stop counts down in every state, but only Rotate reads it.
	/// </summary>
	private float stop;
	private float seek;
	private bool unparented;
	enum State {Rotate, Stop, Seek, Seeking};
	State state;
	

	// Use this for initialization
	void Start () {
        player = GameObject.FindWithTag("Player").transform;
	    boss = GameObject.FindWithTag("Boss").transform;
		unparented = false;
		state = State.Rotate;
		// Random orbit length, between minStopTime and maxStopTime.
		stop = Random.Range(minStopTime,maxStopTime);
		seek = seekTime;
	}
	
	// Update is called once per frame
	void Update () {
		stop -= Time.deltaTime;
		switch(state)
		{
			case State.Rotate:
				if (stop <= 0)
					state = State.Stop;
				else
				UpdateRotation();
				break;
			case State.Stop:
				seek -= Time.deltaTime;
				if (!unparented)
				{
					// Detaches once, so later movement no longer follows the former parent.
					transform.parent = null;
					unparented = true;
				}
				if (seek <= 0)
				{
					state = State.Seek;
					anim.Play("Spikeball_Seek");
				}
				break;
			// Seek lasts one frame: it takes the player's position once and keeps a unit
			// direction, so travel speed is exactly seekSpeed.
			case State.Seek:
				playerPos = player.position;
				dist = playerPos - transform.position;
				dist.Normalize();
				state = State.Seeking;
				break;
			case State.Seeking:
				transform.position += new Vector3(dist.x * seekSpeed * Time.deltaTime, dist.y * seekSpeed * Time.deltaTime, 0);
				// Destruction is scheduled from here, destroyTime seconds after the call.
				Destroy(gameObject,destroyTime);
				break;
		}
	}

	private void UpdateRotation()
	{
		// Circles the boss's position about the z axis at rotationSpeed degrees per second.
		transform.RotateAround(boss.transform.position, Vector3.forward, rotationSpeed*Time.deltaTime);
	}
}
