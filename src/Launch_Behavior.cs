/*
 * Makes an object hop back and forth. Each hop's launch speed is derived from gravity so it peaks
 * at maxHeight; a layer 12 collision ends the hop and flips direction, and a 5-second timer starts
 * the next hop.
 */
using UnityEngine;

public class Launch_Behavior : MonoBehaviour {

	[SerializeField]
	private float maxHeight;
	[SerializeField]
	private float gravity;
	[SerializeField]
	private float edgeOfStage;

	private Vector3 leftSideOfStage;
	private Vector3 rightSideOfStage;

	private float xSpeed;
	private float ySpeed;
	private float xVelocity;
	private float yVelocity;

	private float deltaY;
	private float time;
	private float timer;
	private bool jumping;
	private bool jumpLeft;

	// Use this for initialization
	void Start () {
		
		// ySpeed = sqrt(2·-gravity·deltaY) reaches maxHeight, and time is the up-and-down flight
		// time, so xSpeed crosses 2·edgeOfStage per hop; e.g. gravity -100 and deltaY 50 give
		// ySpeed 100 and time 2, and edgeOfStage 80 then gives xSpeed 80. gravity must be
		// negative.
		deltaY = maxHeight - transform.position.y;
		ySpeed = Mathf.Sqrt (2 * -gravity * deltaY);
		time = ySpeed / (0.5f * -gravity);
		xSpeed = edgeOfStage * 2 / time;
		timer = 5 + Time.time;
		xVelocity = xSpeed;
		yVelocity = ySpeed;
		jumping = true;
		jumpLeft = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (jumping) {
			if (jumpLeft) {
				transform.Translate (-xVelocity * Time.deltaTime, yVelocity * Time.deltaTime, 0);
				yVelocity = yVelocity + gravity * Time.deltaTime;
			} else if (jumpLeft == false) {
				transform.Translate (xVelocity * Time.deltaTime, yVelocity * Time.deltaTime, 0);
				yVelocity = yVelocity + gravity * Time.deltaTime;
			}
		}
		if (Time.time > timer) {
			ResetTimer ();
		}
	}

	void OnCollisionEnter2D (Collision2D col) {
		if (col.gameObject.layer == 12) {
			jumping = false;
			if (jumpLeft) {
				jumpLeft = false;
			} else {
				jumpLeft = true;
			}
			yVelocity = ySpeed;

		}
	}

	void ResetTimer () {
		jumping = true;
		timer = 5 + Time.time;
	}
}
