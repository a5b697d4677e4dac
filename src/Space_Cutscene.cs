using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Ending sequence: hides gameplay, fades ambience in then out, shows the end menu, then waits for
/// Submit.
/// </summary>
public class Space_Cutscene : MonoBehaviour
{
    //Editor Variables
    [SerializeField] private float timeToFadeOutAmbience;
    [SerializeField] private float timeToFadeOut;
    [SerializeField] private float timeToEnableEndGameMenu;
    [SerializeField] private float timeToEnableMainMenuReturn;
    [SerializeField] private float timeToReturnToMenu;
    [SerializeField] private float ambienceVolumeStepRate;

    //Editor References
    public AudioSource spaceAmbience;
    public Animation fadeAnim;
    public GameObject endGameMenu;
    public GameObject player;
    public GameObject boss;
    public GameObject boundaries;
    public GameObject dynamicBackground;

    //Program variables
    private IEnumerator cutsceneCoroutine;
    private IEnumerator ambienceCoroutine;
    private float volumeToFade;
    private bool canReturnToMainMenu;

    private void Start()
    {
        //Disable everything
        canReturnToMainMenu = false;
        player.SetActive(false);
        boss.SetActive(false);
        boundaries.SetActive(false);
        dynamicBackground.SetActive(false);
        // Fixed camera framing for the cutscene; z of -10 keeps the camera in front of 2D sprites.
        Camera.main.transform.position = new Vector3(0, 32, -10);

        //Start the fade coroutine
        ambienceCoroutine = FadeInAmbience();
        StartCoroutine(ambienceCoroutine);

        //Start the cutscene coroutine
        cutsceneCoroutine = Cutscene();
        StartCoroutine(cutsceneCoroutine);

        //Play the screen fade in
        fadeAnim.Play("Fade_In");
    }

    private IEnumerator Cutscene()
    {
        //Wait until text and animation have played
        yield return new WaitForSeconds(timeToFadeOutAmbience);
        // The fade-in is stopped before the fade-out starts so both never change the volume at
        // once.
        StopCoroutine(ambienceCoroutine);
        ambienceCoroutine = FadeOutAmbience();
        StartCoroutine(ambienceCoroutine);

        yield return new WaitForSeconds(timeToFadeOut);
        fadeAnim.Play("Fade_Out");
        yield return new WaitForSeconds(timeToEnableEndGameMenu);
        endGameMenu.SetActive(true);
        yield return new WaitForSeconds(timeToEnableMainMenuReturn);
        canReturnToMainMenu = true;
    }

    private IEnumerator FadeInAmbience()
    {
        //How much the music needs to increase to full volume
        volumeToFade = (1.0f - spaceAmbience.volume);

        //Reset music fade in time variable
        float musicFadeInTime = ((5f / volumeToFade) * ambienceVolumeStepRate);

        //Continue to fade in music if not at full volume
        while (spaceAmbience.volume < 1f)
        {
            //Sloppily raise volume
            spaceAmbience.volume += ambienceVolumeStepRate;

            //Wait so much time and repeat
            yield return new WaitForSeconds(musicFadeInTime);

            //Set to full volume if you increment too far
            if (spaceAmbience.volume > 1f)
            {
                spaceAmbience.volume = 1f;
            }
        }
    }

    private IEnumerator FadeOutAmbience()
    {
        //How much the music needs to decrease to mute
        volumeToFade = spaceAmbience.volume;

        //Reset music fadeout time variable
        float musicFadeOutTime = 0f;

        if (volumeToFade > 0)
        {
            musicFadeOutTime = ((timeToFadeOut + 1f) / volumeToFade) * ambienceVolumeStepRate;
        }

        //Continue to fade out music if not muted
        while (spaceAmbience.volume > 0f)
        {
            //Sloppily lower volume
            spaceAmbience.volume -= ambienceVolumeStepRate;

            //Wait so much time and repeat
            yield return new WaitForSeconds(musicFadeOutTime);
        }
    }

    private void Update()
    {
        //Wait for player input to return to the main menu
        if (canReturnToMainMenu && Input.GetButtonDown("Submit"))
        {
            // The scene name must be in the build settings.
            SceneManager.LoadScene("Scene1");
        }
    }
}
