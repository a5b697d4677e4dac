/*
 * Runs the main menu's mode selection and the start of a round. Start reads a saved flag that
 * unlocks the true-wraith and endless modes, then resets the mode flags. Each Start method checks
 * hasStartedGame so only the first press counts, sets its mode, plays the camera intro and
 * launches SlayTheWraith. That coroutine waits, starts the music and menu fade, spawns orbs except
 * in endless mode, sets gameStarted and finally hides the menu panel. Other scripts read
 * trueWraithMode statically, and gameStarted and endlessMode through a reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

// This script controls the game flow of the game and enables TW mode
public class Game_Flow : MonoBehaviour
{
    // Necessary variables
    public GameObject dynamicBackground;
    public AudioSource audio;
    public AudioClip startSound;
    public GameObject menuPanel;
    public GameObject[] modeButtons;
    public TextMeshProUGUI trueWraithButtonText;
    public TextMeshProUGUI endlessButtonText;
    public AudioSource ambience;
    public Orb_Spawner orbSpawner;
    public Animator mainMenu;
    public bool gameStarted;
    public static bool trueWraithMode;
    public bool endlessMode;
    public static GameObject lastButtonSelected;
    public AudioSource musicBoxAudioSource;

    // Serialized variables
    [SerializeField]
    private float waitToMoveTime;
    [SerializeField]
    private float waitTime;

    // Private variables
    private IEnumerator coroutine;
    private static int lastModeIndex;
    private bool hasStartedGame;
    private bool trueWraithEnabled;
    private bool endlessEnabled;

    // MonoBehaviours
    void Start()
    {
        trueWraithEnabled = false;
        endlessEnabled = false;
        // A single saved value of 1 under this key unlocks both modes and recolors their button
        // labels.
        if (PlayerPrefs.GetInt("Endless", 0) == 1)
        {
            trueWraithEnabled = true;
            endlessEnabled = true;
            trueWraithButtonText.text = "<color=#FF6B91>TRUE WRAITH</color>";
            endlessButtonText.text = "<color=#53E2FF>ENDLESS</color>";
        }
        
        gameStarted = false;
        endlessMode = false;
        trueWraithMode = false;
        // Reads the index kept from the previous round before resetting it, since a static field
        // keeps its value across scene reloads.
        lastButtonSelected = modeButtons[lastModeIndex];
        lastModeIndex = 0;
    }

    // Public methods
    public void StartGame()
    {
        if (!hasStartedGame)
        {
            hasStartedGame = true;
            lastModeIndex = 0;
            audio.PlayOneShot(startSound, UI_Manager.soundEffectsVolume);
            Camera.main.GetComponent<Animation>().Play("CameraIntro");
            coroutine = SlayTheWraith(waitTime);
            StartCoroutine(coroutine);
        }
    }

    public void StartTrueWraith()
    {
        if (trueWraithEnabled && !hasStartedGame)
        {
            hasStartedGame = true;
            lastModeIndex = 1;
            audio.PlayOneShot(startSound, UI_Manager.soundEffectsVolume);
            Camera.main.GetComponent<Animation>().Play("CameraIntro");
            trueWraithMode = true;
            coroutine = SlayTheWraith(waitTime);
            StartCoroutine(coroutine);
        }
    }

    public void StartEndless()
    {
        if (endlessEnabled && !hasStartedGame)
        {
            hasStartedGame = true;
            lastModeIndex = 2;
            audio.PlayOneShot(startSound, UI_Manager.soundEffectsVolume);
            Camera.main.GetComponent<Animation>().Play("CameraIntro");
            // Endless mode starts the background at color index 3, the first of the colors that
            // only endless mode cycles through.
            dynamicBackground.SendMessage("SetColor", 3);
            endlessMode = true;
            coroutine = SlayTheWraith(waitTime);
            StartCoroutine(coroutine);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    
    public void TimeToPlay()
    {
        menuPanel.SetActive(false);
    }

    public void ResetScores()
    {
        PlayerPrefs.DeleteAll();
    }

    // Private methods
    IEnumerator SlayTheWraith(float waitTime)
    {
        // Once gameStarted is set, a later run of this coroutine does nothing.
        if (!gameStarted)
        {
            yield return new WaitForSeconds(waitToMoveTime);
            musicBoxAudioSource.Play();
            mainMenu.Play("MainMenuFadeOut");

            if (!endlessMode)
            {
                orbSpawner.SpawnOrbs();
            }

            gameStarted = true;

            // gameStarted is set before this wait, so movement and camera tracking begin while the
            // menu panel stays up for waitTime more seconds.
            yield return new WaitForSeconds(waitTime);
            TimeToPlay();
        }
    }
}
