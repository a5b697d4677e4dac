/*
 * Applies UI_Manager.musicVolume to music and ambience at start; SetVolume re-applies it to music
 * only.
 */
using UnityEngine;

public class Music_Box : MonoBehaviour {
	public AudioSource audioSource;
	public AudioSource ambience;
	// Use this for initialization
	void Start () {
		audioSource.volume = UI_Manager.musicVolume;
		ambience.volume = UI_Manager.musicVolume;
	}
	
	void SetVolume () {
		audioSource.volume = UI_Manager.musicVolume;
	}
}
