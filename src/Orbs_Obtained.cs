/*
 * Shows up to three orb sprites that float around the player. A coroutine started in Awake picks
 * new random offsets and speeds each second, and Update eases each orb toward the player position
 * plus its offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Orbs_Obtained : MonoBehaviour {
	public Transform playerTransform;
	public GameObject[] orbSpriteObj = new GameObject[3];
	public Transform[] orbTransform = new Transform[3];
	Vector3[] desiredPos = new Vector3[3];
	int[] speed = new int[3];

	IEnumerator loop;

	void Awake() {
		StartCoroutine(ChangeOrbDesiredPositions());
	}

	IEnumerator ChangeOrbDesiredPositions() {
		while(true) {
			yield return new WaitForSeconds(1);
			for (int i = 0; i < 3; i++) {
				// The int Random.Range excludes its max, so offsets run from -9 to 9 in 0.9 steps
				// and speeds from 8 to 11.
				desiredPos [i] = new Vector3 (Random.Range (-10, 11) * .9f, Random.Range (-10, 11) * .9f, 0);
				speed [i] = Random.Range (8, 12);
			}
		}
	}


	public void ShowOrbs(int num) {
		for (int i = 0; i < 3; i++) {
			if (num > i) {
				orbSpriteObj [i].gameObject.SetActive (true);
			} else {
				orbSpriteObj [i].gameObject.SetActive (false);
			}
		}
	}

	void Update() {
		for (int i = 0; i < 3; i++) {
			orbTransform [i].position = Vector3.Lerp (orbTransform [i].position, desiredPos [i] + playerTransform.position, Time.deltaTime * speed[i]);
		}
	}
}
