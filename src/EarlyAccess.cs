/*
 * Restores saved display and volume settings into UI_Manager's static fields on Awake, writing
 * defaults on first launch, and applies the resolution. Start reveals the press-any-button prompt
 * after one second. Update then accepts any of five buttons, which plays a fade and loads scene
 * index 1. The prompt's active state and the transitioning flag together gate input, so the
 * transition starts only once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class EarlyAccess : MonoBehaviour
{
    public GameObject txtAnyButton;
    public Animation fadeObjAnim;

    private bool transitioning = false;

    private void Awake()
    {

        //If resolution has never been initialized
        if (PlayerPrefs.GetInt("resolutionX") == 0)
        {

            //Get resolution
            Resolution r = Screen.currentResolution;
            // PlayerPrefs.GetInt returns 0 for a missing key, so a zero width marks a first
            // launch, and the current screen resolution becomes the saved default.
            UI_Manager.resolutionX = r.width;
            UI_Manager.resolutionY = r.height;

            //Save resolution
            PlayerPrefs.SetInt("resolutionX", UI_Manager.resolutionX);
            PlayerPrefs.SetInt("resolutionY", UI_Manager.resolutionY);

            //Music
            PlayerPrefs.SetFloat("musicVolume", 1);
            PlayerPrefs.SetFloat("soundEffectsVolume", 1);

            //Volumes
            UI_Manager.musicVolume = 1;
            UI_Manager.soundEffectsVolume = 1;

            //Fullscreen
            PlayerPrefs.SetInt("fullscreen", 0);

            //Set resolution
            Screen.SetResolution(UI_Manager.resolutionX, UI_Manager.resolutionY, true);
        }
        else
        { //Otherwise load what's inside PlayerPrefs

            //Resolution
            UI_Manager.resolutionX = PlayerPrefs.GetInt("resolutionX");
            UI_Manager.resolutionY = PlayerPrefs.GetInt("resolutionY");

            //Music
            UI_Manager.musicVolume = PlayerPrefs.GetFloat("musicVolume");
            UI_Manager.soundEffectsVolume = PlayerPrefs.GetFloat("soundEffectsVolume");

            //Default to fullscreen
            bool isFullscreen = true;

            //Check whether to change to windowed
            UI_Manager.fullscreen = PlayerPrefs.GetInt("fullscreen");
            // The stored flag runs opposite to its name: 1 means windowed, and 0 (the first-launch
            // default) means fullscreen.
            if (UI_Manager.fullscreen == 1) { isFullscreen = false; }

            //Set resolution
            Screen.SetResolution(UI_Manager.resolutionX, UI_Manager.resolutionY, isFullscreen);
        }
    }

    private void Start()
    {
        //Wait a few seconds before displaying press any key
        StartCoroutine (EnableProceed ());
    }

    private IEnumerator EnableProceed()
    {
        yield return new WaitForSeconds (1f);
        txtAnyButton.SetActive (true);
    }

    private void Update()
    {
        //Wait for player input to proceed 
        if (Input.GetButtonDown("Jump") || Input.GetButtonDown("PS4Jump")
            || Input.GetButtonDown("Submit") || Input.GetButtonDown("DashDown") || Input.GetButtonDown("PS4DashDown"))
        {
            // Presses before the prompt appears are ignored, and transitioning stops repeated
            // presses from starting a second fade and scene load.
            if (txtAnyButton.activeSelf && !transitioning)
            {
                transitioning = true;
                StartCoroutine(Transition());
            }
        }
    }

    private IEnumerator Transition()
    {
        fadeObjAnim.Play("Fade_Out");
        // Holds the scene load until the fade has had time to play.
        yield return new WaitForSeconds(1.1f);
        SceneManager.LoadScene(1);
    }
}
