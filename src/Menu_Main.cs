using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Holds a button sound and an AudioSource; Start and Update do nothing.
/// </summary>
public class Menu_Main : MonoBehaviour {
	public AudioClip buttonSound;
	
	private AudioSource audioSource;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
