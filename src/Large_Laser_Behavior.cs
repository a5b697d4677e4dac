/*
 * A timed laser hazard run by a state machine in Update. After the warning countdown it plays its
 * sound and starts Widen, which grows the beam and then sets Activated. It then deals damage
 * through its collider until the deactivate timer runs out, and then destroys itself. Each frame a
 * raycast against layer 13 clips the beam, collider and particles to the hit point. Widen and
 * VibratingBeam share the thickness field, which VibratingBeam only changes while Activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Large_Laser_Behavior : MonoBehaviour {
	public AudioClip laserSound;
	public AudioSource audio;
	public Renderer laserBeamMaterial;
	public GameObject particleObj;

	[SerializeField]
	private float laserWarningTime;
	[SerializeField]
	private float laserDeactivateTime;
	[SerializeField]
	private float length;
	[SerializeField]
	private float opacity;
	[SerializeField]
	private float width;
	[SerializeField]
	private float widthStep;
	[SerializeField]
	private float widenTime;

	private RaycastHit2D[] hit;
	private float deactivateTimer;
	private float warningTimer;
	private float thickness;
	/// <summary>
	/// Makes the PoweringOn setup run once, since that state lasts for all the frames Widen takes.
	/// </summary>
	private bool poweringOn;
	private BoxCollider2D dmgCol;
	private LineRenderer lr;
	private ParticleSystem ps;
	private Coroutine widthCoroutine;

	enum State {Warning, PoweringOn, Activated, Deactivated};
	private State state;

	// Use this for initialization
	void Start () {
		dmgCol = GetComponent<BoxCollider2D>();
		lr = GetComponent<LineRenderer>();
		ps = particleObj.GetComponent<ParticleSystem>();
		poweringOn = false;
		dmgCol.enabled = false;
		lr.enabled = false;
		lr.SetPosition(0, transform.position);
		lr.startColor = new Color (1f, 1f, 1f, opacity);
		lr.endColor = new Color (1f, 1f, 1f, opacity);
		deactivateTimer = laserDeactivateTime;
		warningTimer = laserWarningTime;
		state = State.Warning;
		StartCoroutine(VibratingBeam());

		//sets the laser toward the player
		if (transform.position.y > 0) { //from the top
			if (transform.position.x > 0) {
				transform.eulerAngles = new Vector3(0, 0, 180);
			} else {
				transform.eulerAngles = new Vector3(0, 0, 270);
			}
		} else { //from the bottom
			if (transform.position.x > 0) {
				transform.eulerAngles = new Vector3(0, 0, 90);
			} else {
				//do nothing
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (UI_Manager.paused && audio != null && audio.isPlaying) {
			audio.Pause();
		} else if (!UI_Manager.paused && audio != null && !audio.isPlaying) {
			audio.UnPause();
		}

		hit = Physics2D.RaycastAll(transform.position, transform.right, length, 1 << 13);
		if (hit.Length != 0) {
			for (int i = 0; i < hit.Length; i++) {
				if (hit[i].collider.gameObject.layer == 13) {
					lr.SetPosition(1, hit[i].point);
					// Stretching the box to the beam length, with half that length as offset,
					// makes it span from origin to hit point along local x; e.g. origin (0,0) and
					// hit (30,40) give size.x 50 and offset.x 25.
					dmgCol.size = new Vector2 ((new Vector2(transform.position.x, transform.position.y) - hit[i].point).magnitude, dmgCol.size.y);
					dmgCol.offset = new Vector2 ((new Vector2(transform.position.x, transform.position.y) - hit[i].point).magnitude / 2, dmgCol.offset.y);
					particleObj.transform.position = new Vector3(hit[i].point.x, hit[i].point.y, 0);
					break;
				}
			}
		} else {
			lr.SetPosition(1, transform.position + transform.right * length);
			dmgCol.size = new Vector2(length ,dmgCol.size.y);
			dmgCol.offset = new Vector2 (length/2, dmgCol.offset.y);
			particleObj.transform.position = new Vector3(1000, 1000, 0);
		}

		switch (state) {
			case State.Warning :
				// The check comes before the decrement, so the switch happens on the frame after
				// the timer drops below zero.
				if(warningTimer < 0) {
					state = State.PoweringOn;
				}
				warningTimer -= Time.deltaTime;
				break;
			case State.PoweringOn :
				if(!poweringOn) {
					audio.PlayOneShot(laserSound, UI_Manager.soundEffectsVolume);
					lr.enabled = true;
					poweringOn = true;
					widthCoroutine = StartCoroutine(Widen());
				}
				break;
			case State.Activated :
				if(deactivateTimer < 0) {
					state = State.Deactivated;
				}
				if(!ps.isPlaying) {
					ps.Play();
				}
				deactivateTimer -= Time.deltaTime;
				dmgCol.enabled = true;
				lr.enabled = true;
				break;
				
			case State.Deactivated :
				dmgCol.enabled = false;
				lr.enabled = false;
				Destroy(gameObject);
				break;
		}
	}

	/// <summary>
	/// Steps the width up from 0 by widthStep every widenTime seconds until it reaches width (e.g.
	/// width 100 and step 10 set 0 through 90), so widthStep must be positive. A 0.1 s faint
	/// 75-wide flash then leads into the opaque 110-wide beam, and only then is Activated set.
	/// </summary>
	IEnumerator Widen () {
		thickness = 0f;
		while(thickness < width) {
			lr.startWidth = thickness;
			lr.endWidth = thickness;
			thickness += widthStep;
			yield return new WaitForSeconds(widenTime);
		}
		//impact visual
		lr.startColor = new Color (1f, 1f, 1f, .2f);
		lr.endColor = new Color(1f, 1f, 1f, .2f);
		lr.startWidth = 75f;
		lr.endWidth = 75f;

		yield return new WaitForSeconds(0.1f);

		lr.startWidth = 110f;
		lr.endWidth = 110f;
		lr.startColor = new Color (1f, 1f, 1f, 1f);
		lr.endColor = new Color(1f, 1f, 1f, 1f);

		state = State.Activated;
		StopCoroutine(widthCoroutine);
	}

	/// <summary>
	/// Outside Activated it polls every 0.1 s. When active it steps thickness by 2.5 between about
	/// 95 and 105, taking roughly one frame per step, and scrolls the texture by -0.05 each step.
	/// </summary>
	IEnumerator VibratingBeam () {
		bool decreasing = true;
		thickness = 106f;
		int counter = 0;
		while(true) {
			if(state == State.Activated) {
				if(decreasing) {
					if(thickness > 95f) {
						thickness -= 2.5f;
						yield return new WaitForSeconds(.001f);
					} else {
						decreasing =false;
					}
				} else {
					if(thickness < 105f) {
						thickness += 2.5f;
						yield return new WaitForSeconds(.001f);
					} else {
						decreasing = true;
					}
				}
				counter++;
				laserBeamMaterial.material.SetTextureOffset ("_MainTex", new Vector2(counter * -0.05f, 0));
				lr.startWidth = thickness;
				lr.endWidth = thickness;
			} else {
				yield return new WaitForSeconds(.1f);
			}
		}
	}
}
