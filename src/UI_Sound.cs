/*
 * Plays the hover clip through the assigned AudioSource at the shared sound effects volume.
 */
using UnityEngine;

public class UI_Sound : MonoBehaviour
{
    public AudioClip startSound;
    public AudioClip hoverSound;
    public AudioSource audio;

    public void HoverSound()
    {
        audio.PlayOneShot(hoverSound, UI_Manager.soundEffectsVolume);
    }
}
