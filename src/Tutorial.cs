/*
 * Runs a first-launch tutorial as a state machine in Update, which acts only while the static
 * tutorial flag is set. Start sets that flag when the saved Tutorial preference is 0, and it also
 * hides the menu, boss and tendrils. Each state shows a prompt through the ShowText coroutine,
 * which types the text out and then sets progressThroughTutorial, so input flags read from the
 * Game script count only after the prompt has finished. Three each of left dash, right dash, jump
 * and dive lead to collecting orbs, hitting the boss, a timed message and a fade, after which the
 * preference is saved as 1 and Scene1 loads. If the player object goes inactive, the flag is
 * cleared while WaitForSpawn counts down, and Spawn then puts the player back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    public Transform playerTransform;
    public GameObject orbExplode;
    public AudioClip orbSound;
    public GameObject mainMenu;

    public GameObject buttonIcon;
    public Animator buttonAnim;
    /// <summary>
    /// Prompt sprites are picked by fixed index in Start and Update; Update reads up to index 16,
    /// so the array needs at least 17 entries.
    /// </summary>
    public Sprite[] buttons;

    public GameObject boss;
    public GameObject bossAttackArea;
    public GameObject player;
    public GameObject tendrils;
    public GameObject tutorialUI;
    public Animation fadeAnim;

    public TextMeshProUGUI tutorialText;
    public Game gameScript;
    public Orb_Spawner orbSpawnerScript;
    public Player playerScript;

    public Vector3 playerSpawn;

    /// <summary>
    /// startTutorialTime, congratsTime and fadeTime are countdowns that Update reduces in place by
    /// deltaTime, so each one is used up in a single pass through its state. showLetterTime is the
    /// delay per typed letter and spawnTime is the respawn delay.
    /// </summary>
    [SerializeField] private float startTutorialTime;
    [SerializeField] private float congratsTime;
    [SerializeField] private float showLetterTime;
    [SerializeField] private float spawnTime;
    [SerializeField] private float fadeTime;

    public AudioSource audioSource;

    private Image buttonImage;

    private Sprite dashLeftButton;
    private Sprite dashRightButton;
    private Sprite jumpButton;
    private Sprite diveButton;

    private Coroutine stringCoroutine;
    private Coroutine spawnCoroutine;

    /// <summary>
    /// Static switch for the tutorial logic in Update. It is cleared during a respawn wait and set
    /// again by Spawn.
    /// </summary>
    public static bool tutorial;
    private string[] joysticks;
    private int numJoysticks;
    private bool ps4Connected;
    private bool noJoysticks;

    private bool tempNoJoysticks;
    private bool tempPS4;

    private int dashLeftCount;
    private int dashRightCount;
    private int jumpCount;
    private int diveCount;

    /// <summary>
    /// Set by ShowText once a prompt is fully typed and cleared before each new counted prompt, so
    /// presses made while text is still appearing are ignored.
    /// </summary>
    private bool progressThroughTutorial;
    private bool stringCoroutineStarted;
    private bool spawnCoroutineStarted;




    private enum State {
        StartTutorial,
        DashLeft,
        DashRight,
        Jump,
        DashDown,
        CollectOrbs,
        DealDamage,
        Congrats,
        Fade
    };

    private State state;

    // Start is called before the first frame update
    void Start()
    {
        // Cleared first because a static value survives scene loads, so a true left from an
        // earlier load would otherwise restart the tutorial after it has been completed.
        tutorial = false;
        // Keyboard is assumed until the first joystick scan in Update.
        noJoysticks = tempNoJoysticks = true;
        ps4Connected = tempPS4 = false;
        dashLeftCount = 0;
        dashRightCount = 0;
        jumpCount = 0;
        diveCount = 0;
        progressThroughTutorial = false;
        stringCoroutineStarted = false;
        spawnCoroutineStarted = false;
        dashLeftButton = dashRightButton = buttons[9];

        if (PlayerPrefs.GetInt("Tutorial", 0) == 0)
        {
            tutorial = true;
        }

        if (tutorial)
        {
            Camera.main.GetComponent<Animation>().Play("CameraIntro");
            buttonImage = buttonIcon.GetComponent<Image>();
            // The boss is placed now but stays inactive until the CollectOrbs step has finished.
            boss.transform.position = new Vector2(0, 51.5f);
            mainMenu.SetActive(false);
            boss.SetActive(false);
            player.transform.position = playerSpawn;
            tendrils.SetActive(false);

            tutorialUI.SetActive(true);
            state = State.StartTutorial;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (tutorial)
        {
            // Re-derived every frame, so plugging in or removing a controller changes the prompts
            // while the tutorial is running.
            noJoysticks = true;
            ps4Connected = false;

            joysticks = Input.GetJoystickNames();
            numJoysticks = joysticks.Length;

            for (int i = 0; i < numJoysticks; i++)
            {
                // Only non-empty names count as a connected device.
                if (joysticks[i].Length > 0)
                    noJoysticks = false;

                // A name of exactly 19 characters selects the ps4Connected sprite pair.
                if (joysticks[i].Length == 19)
                    ps4Connected = true;
            }

            // Keyboard sprites replace all four prompts. With a gamepad, both dashes show the stick
            // sprite.
            dashLeftButton = dashRightButton = buttons[9];
            if (noJoysticks)
            {
                dashLeftButton = buttons[13];
                dashRightButton = buttons[15];
                jumpButton = buttons[16];
                diveButton = buttons[14];
            }
            else if (ps4Connected)
            {
                jumpButton = buttons[4];
                diveButton = buttons[5];
            }
            else
            {
                jumpButton = buttons[2];
                diveButton = buttons[1];
            }

            switch (state)
            {
                case State.StartTutorial:
                    {

                        startTutorialTime -= Time.deltaTime;

                        // The opening text starts only once. The state then waits for
                        // startTutorialTime to run out, whether or not the typing has finished.
                        if (!stringCoroutineStarted)
                        {
                            stringCoroutine = StartCoroutine(ShowText("You Are Not Ready. You Have Much To Learn. Let Us Begin...", null, -1, showLetterTime));
                            stringCoroutineStarted = true;
                        }

                        if (startTutorialTime < 0)
                        {
                            // The old typewriter is stopped before a new one starts, so two
                            // coroutines never write tutorialText or set progressThroughTutorial
                            // out of turn; every transition below does the same.
                            StopCoroutine(stringCoroutine);

                            progressThroughTutorial = false;
                            // Animation code 0 plays StickLeft, but only when a joystick is
                            // present.
                            stringCoroutine = StartCoroutine(ShowText("Dash Left 3 Times", dashLeftButton, 0, showLetterTime));
                            state = State.DashLeft;
                        }

                        break;
                    }
                case State.DashLeft:
                    {
                        // Each frame on which dashedLeft is true after the prompt has finished
                        // adds one, with an orb sound and burst at the player.
                        if (gameScript.dashedLeft == true && progressThroughTutorial)
                        {
                            dashLeftCount++;
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);
                        }

                        // On the third counted dash a second sound and burst play in the same
                        // frame, the icon hides, and the next prompt begins.
                        if (dashLeftCount == 3)
                        {
                            buttonIcon.SetActive(false);
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);

                            StopCoroutine(stringCoroutine);

                            progressThroughTutorial = false;
                            // Code 1 plays StickRight only when a joystick is present.
                            stringCoroutine = StartCoroutine(ShowText("Dash Right 3 Times", dashRightButton, 1, showLetterTime));
                            state = State.DashRight;
                        }
                        break;
                    }
                case State.DashRight:
                    {
                        if (gameScript.dashedRight == true && progressThroughTutorial)
                        {
                            dashRightCount++;
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);
                        }

                        if (dashRightCount == 3)
                        {
                            buttonIcon.SetActive(false);
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);

                            StopCoroutine(stringCoroutine);

                            progressThroughTutorial = false;
                            // Code -1 starts no animation, so only the jump sprite is shown.
                            stringCoroutine = StartCoroutine(ShowText("Jump 3 Times", jumpButton, -1, showLetterTime));
                            state = State.Jump;
                        }
                        break;
                    }
                case State.Jump:
                    {
                        if (gameScript.jumped == true && progressThroughTutorial)
                        {
                            jumpCount++;
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);
                        }

                        if (jumpCount == 3)
                        {
                            buttonIcon.SetActive(false);
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);

                            StopCoroutine(stringCoroutine);

                            progressThroughTutorial = false;
                            // Code 2 plays NormalButton on any device.
                            stringCoroutine = StartCoroutine(ShowText("While In The Air, Dive 3 Times", diveButton, 2, showLetterTime));
                            state = State.DashDown;
                        }

                        break;
                    }
                case State.DashDown:
                    {
                        if (gameScript.dashedDown == true && progressThroughTutorial)
                        {
                            diveCount++;
                            audioSource.PlayOneShot(orbSound, UI_Manager.soundEffectsVolume);
                            Instantiate(orbExplode, playerTransform.position, Quaternion.identity);
                        }

                        if (diveCount == 3)
                        {
                            buttonIcon.SetActive(false);

                            StopCoroutine(stringCoroutine);

                            // The remaining steps pass null and -1, so ShowText only types the
                            // text and sets progressThroughTutorial, and no icon appears.
                            stringCoroutine = StartCoroutine(ShowText("In Order to Damage The Wraith, Collect 3 Orbs First", null, -1, showLetterTime));
                            state = State.CollectOrbs;
                            orbSpawnerScript.SpawnOrbs();
                        }
                        break;
                    }
                case State.CollectOrbs:
                    {
                        // The step advances only when the Player script reports exactly 3 orbs.
                        if (playerScript.GetOrbsCollected() == 3)
                        {
                            StopCoroutine(stringCoroutine);

                            stringCoroutine = StartCoroutine(ShowText("Dash Into The Wraith While Next To It To Attack", null, -1, showLetterTime));
                            state = State.DealDamage;

                            boss.SetActive(true);
                            bossAttackArea.SetActive(true);
                        }
                        break;
                    }
                case State.DealDamage:
                    {
                        // Polled each frame; the first true ends the attack step.
                        if (playerScript.GetDmgDealt())
                        {
                            StopCoroutine(stringCoroutine);

                            stringCoroutine = StartCoroutine(ShowText("You Can Now Face The WRAITH", null, -1, showLetterTime));
                            state = State.Congrats;
                            // The boss stays visible through Congrats, but its attack area is
                            // switched off.
                            bossAttackArea.SetActive(false);
                        }
                        break;
                    }
                case State.Congrats:
                    {
                        congratsTime -= Time.deltaTime;

                        if (congratsTime < 0)
                        {
                            // fadeTime counts from the start of Fade_Out.
                            fadeAnim.Play("Fade_Out");
                            state = State.Fade;
                        }
                        break;
                    }
                case State.Fade:
                    {
                        fadeTime -= Time.deltaTime;

                        if (fadeTime < 0)
                        {
                            // Saving 1 makes Start skip the tutorial on later loads.
                            PlayerPrefs.SetInt("Tutorial", 1);
                            SceneManager.LoadScene("Scene1");
                        }
                        break;
                    }
            }

            // This check runs after the switch every frame. Clearing tutorial halts both the state
            // machine and the device scan until Spawn, while the state and counters keep their
            // values; spawnCoroutineStarted stops a second wait from starting.
            if (player.activeInHierarchy == false && !spawnCoroutineStarted)
            {
                spawnCoroutineStarted = true;
                tutorial = false;
                spawnCoroutine = StartCoroutine(WaitForSpawn());
            }
        }
    }

    /// <summary>
    /// Moves the player to a fixed point, zeroes the rotation of its first child, reactivates it
    /// and resumes the tutorial in the state it was in.
    /// </summary>
    private void Spawn()
    {
        player.transform.position = new Vector3(-75, 9.5f, 0);
        player.transform.GetChild(0).transform.eulerAngles = new Vector3(0, 0, 0);
        player.SetActive(true);
        spawnCoroutineStarted = false;
        tutorial = true;
    }
    /// <summary>
    /// Sets the icon sprite for the four input steps from the current state and device. For the
    /// dashes it plays the stick animation when a joystick is present and NormalButton otherwise;
    /// other states leave the icon unchanged.
    /// </summary>
    private void UpdateButton()
    {
        switch (state)
        {
            case State.DashLeft:
                {
                    buttonImage.sprite = dashLeftButton;

                    if (!noJoysticks)
                        buttonAnim.Play("StickLeft");
                    else
                        buttonAnim.Play("NormalButton");

                    break;
                }

            case State.DashRight:
                {
                    buttonImage.sprite = dashRightButton;

                    if (!noJoysticks)
                        buttonAnim.Play("StickRight");
                    else
                        buttonAnim.Play("NormalButton");

                    break;
                }

            case State.Jump:
                {
                    buttonImage.sprite = jumpButton;
                    break;
                }

            case State.DashDown:
                {
                    buttonImage.sprite = diveButton;
                    break;
                }
        }
    }

    /// <summary>
    /// Typewriter coroutine that appends one character every timeBetweenLetters seconds, then marks
    /// the prompt finished and shows controllerSymbol on the icon when one is given. Animation 0 or
    /// 1 plays StickLeft or StickRight only with a joystick, 2 plays NormalButton on any device,
    /// and other values play nothing.
    /// </summary>
    private IEnumerator ShowText(string text, Sprite controllerSymbol, int animation, float timeBetweenLetters)
    {
        int length = text.Length;
        // Cleared so that the new prompt replaces the old one instead of being appended to it.
        tutorialText.text = string.Empty;

        for (int i = 0; i < length; i++)
        {
            while (text[i].Equals(" "))
                i++;

            tutorialText.text += text[i];

            yield return new WaitForSeconds(timeBetweenLetters);
        }

        // Reached only if the coroutine is not stopped before the last letter.
        progressThroughTutorial = true;

        if (controllerSymbol != null)
        {
            buttonImage.sprite = controllerSymbol;
            buttonIcon.SetActive(true);
        }

        if (!noJoysticks)
        {
            if (animation == 0)
                buttonAnim.Play("StickLeft");
            else if (animation == 1)
                buttonAnim.Play("StickRight");
        }

        if (animation == 2)
            buttonAnim.Play("NormalButton");
    }

    /// <summary>
    /// Delays the respawn by spawnTime seconds; Update has already cleared tutorial before starting
    /// this.
    /// </summary>
    private IEnumerator WaitForSpawn()
    {
        yield return new WaitForSeconds(spawnTime);
        Spawn();
        StopCoroutine(spawnCoroutine);
    }
}
