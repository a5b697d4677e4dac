using UnityEngine;

// This script controls the game behavior and movement of the player/player2
public class Game : MonoBehaviour
{
    // Public variables
    public bool isPlayer2;
    public AudioClip jumpSound;
    public AudioClip dashSound;
    public Game_Flow gameFlow;
    public Rigidbody2D rb;
    public Animator animator;
    public Transform bossPosition;
    public Transform playerPosition;
    public AudioSource audioSource;
    /// <summary>
    /// This is static, so every Game instance, including player 2, sees the result of the same
    /// joystick check.
    /// </summary>
    public static bool ps4ConnectedGame;
    public bool dashedRight;
    public bool dashedLeft;
    public bool jumped;
    public bool dashedDown;

    // Serialized variables
    [SerializeField]
    private float jumpSpeed;
    [SerializeField]
    private float dashDownSpeed;
    [SerializeField]
    private float dashSpeed;
    [SerializeField]
    private float dashHeight;
    [SerializeField]
    private int maxJumpCount;
    [SerializeField]
    private float groundRaycast;
    [SerializeField]
    private float dashActivationThreshold;
    [SerializeField]
    private float dashThreshold;
    [SerializeField]
    private float checkForJoysticksTime;

    // Private variables
    private string[] joysticks;
    private int numJoysticks;
    private float joystickTimeHolder;
    private int jumpCount;
    private bool canDash;
    private bool canDashRight;
    private bool canDashLeft;
    private bool canDive;
    private RaycastHit2D groundHit;

    // MonoBehaviours
    void Start()
    {
        ps4ConnectedGame = false;
        joystickTimeHolder = checkForJoysticksTime;

        // Default values
        jumpCount = maxJumpCount;
        canDash = false;
        canDashRight = false;
        canDashLeft = false;
        canDive = true;
    }

    void Update()
    {
        // Check for joysticks every couple of seconds to see if the PS4 controller is connected
        joystickTimeHolder -= Time.deltaTime;
        if (joystickTimeHolder < 0)
        {
            ps4ConnectedGame = false;
            joysticks = Input.GetJoystickNames();
            numJoysticks = joysticks.Length;

            for (int i = 0; i < numJoysticks; i++)
            {
                // A controller is treated as a PS4 controller only when its reported name is
                // exactly 19 characters long.
                if (joysticks[i].Length == 19)
                {
                    ps4ConnectedGame = true;
                    break;
                }
            }

            joystickTimeHolder = checkForJoysticksTime;
        }

        // Set model movement flags
        jumped = false;
        dashedDown = false;
        dashedRight = false;
        dashedLeft = false;
        // canDive is set to true every frame and then turned off by IsGrounded when the raycast
        // hits the stage, so diving works only in the air.
        canDive = true;

        // Can only move after the game has started
        if (gameFlow.gameStarted || Tutorial.tutorial)
        {
            // Can't move if paused
            if (!UI_Manager.paused)
            {
                // For player 2, controlled with the arrow keys.
                if (isPlayer2)
                {
                    IsGrounded();

                    if (Input.GetKeyDown(KeyCode.UpArrow) && jumpCount > 0)
                    {
                        jumped = true;
                        Jump(jumpSpeed);
                    }

                    if (Input.GetKeyDown(KeyCode.DownArrow) && canDive)
                    {
                        dashedDown = true;
                        DashDown(-dashDownSpeed);
                    }

                    // The arrow keys reset the dash unless that key is pressed this frame. The
                    // shared "Joystick" axis also has to be inside the threshold.
                    if (!Input.GetKeyDown(KeyCode.LeftArrow) && Input.GetAxisRaw("Joystick") > -dashActivationThreshold)
                    {
                        ResetDash(-1);
                    }
                    if (!Input.GetKeyDown(KeyCode.RightArrow) && Input.GetAxisRaw("Joystick") < dashActivationThreshold)
                    {
                        ResetDash(1);
                    }

                    // There are two variables that check if the dash is ready. Once canDash is true and the input activates, player dashes.
                    if (canDashRight && Input.GetKeyDown(KeyCode.RightArrow))
                    {
                        Dash(1);
                    }
                    if (canDashLeft && Input.GetKeyDown(KeyCode.LeftArrow))
                    {
                        Dash(-1);
                    }
                }
                else
                {
                    IsGrounded();

                    // If PS4 controller is connected, inputs are changed to be adapted to its buttons layout
                    if (ps4ConnectedGame)
                    {
                        if (Input.GetButtonDown("PS4Jump") && jumpCount > 0)
                        {
                            jumped = true;
                            Jump(jumpSpeed);
                        }

                        if (Input.GetButtonDown("PS4DashDown") && canDive)
                        {
                            dashedDown = true;
                            DashDown(-dashDownSpeed);
                        }
                    }
                    // If Xbox controller is connected, inputs are changed to be adapted to its buttons layout
                    else 
                    {
                        if (Input.GetButtonDown("XboxJump") && jumpCount > 0)
                        {
                            jumped = true;
                            Jump(jumpSpeed);
                        }

                        if (Input.GetButtonDown("XboxDashDown") && canDive)
                        {
                            dashedDown = true;
                            DashDown(-dashDownSpeed);
                        }
                    }

                    // These inputs are the movements input (for keyboard too because it is the same).
                    if (Input.GetButtonDown("Jump") && jumpCount > 0)
                    {
                        jumped = true;
                        Jump(jumpSpeed);
                    }

                    if (Input.GetButtonDown("DashDown") && canDive)
                    {
                        dashedDown = true;
                        DashDown(-dashDownSpeed);
                    }

                    // This resets the dash for both directions (left is joystick: -1) so the dash can be triggered again.
                    if (!Input.GetKeyDown("a") && Input.GetAxisRaw("Joystick") > -dashActivationThreshold)
                    {
                        ResetDash(-1);
                    }
                    if (!Input.GetKeyDown("d") && Input.GetAxisRaw("Joystick") < dashActivationThreshold)
                    {
                        ResetDash(1);
                    }

                    // There are two variables that check if the dash is ready. Once canDash is true and the input activates, player dashes. This is for the right direction (which is joystick: 1)
                    if (canDashRight)
                    {
                        if (Input.GetKeyDown("d"))
                        {
                            Dash(1);
                        }
                        
                        // The stick must pass dashThreshold to dash, but only has to fall back
                        // inside dashActivationThreshold to re-arm.
                        if (Input.GetAxisRaw("Joystick") > dashThreshold)
                        {
                            Dash(1);
                        }
                    }

                    // There are two variables that check if the dash is ready. Once canDash is true and the input activates, player dashes. This is for the left direction (which is joystick: -1)
                    if (canDashLeft)
                    {
                        if (Input.GetKeyDown("a"))
                        {
                            Dash(-1);
                        }

                        if (Input.GetAxisRaw("Joystick") < -dashThreshold)
                        {
                            Dash(-1);
                        }
                    }
                }
            }
        }
    }

    // private methods
    void IsGrounded()
    {
        // This ray only hits colliders on the "Stage" layer, so landing on other objects does not
        // restore jumps.
        groundHit = Physics2D.Raycast(rb.position, Vector2.down, groundRaycast, LayerMask.GetMask("Stage"));

        // If the player is touching a collider, its jumpCount goes back to max and it can't dive
        if (groundHit.collider != null)
        {
            jumpCount = maxJumpCount;
            canDive = false;
        }
    }

    void SetVolume()
    {
        audioSource.volume = UI_Manager.musicVolume;
    }

    public int CheckRelativePos(Transform self, Transform obj)
    {
        if (self.position.x > obj.position.x)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// Inside the gap on either side this returns 0. With self at x=5, gap 1, and obj at x=5.5, the
    /// result is 0.
    /// </summary>
    public int CheckRelativePos(Transform self, Transform obj, float gap)
    {
        if (self.position.x-gap > obj.position.x)
        {
            return 1;
        }
        else if (self.position.x+gap < obj.position.x)
        {
            return -1;
        }
        return 0;
    }

    void Jump(float jumpSpeed)
    {
        audioSource.PlayOneShot(jumpSound, UI_Manager.soundEffectsVolume);
        rb.velocity = new Vector2(0, jumpSpeed);
        animator.Play("Jump");
        jumpCount -= 1;
    }

    void DashDown(float dashDownSpeed)
    {
        audioSource.PlayOneShot(dashSound, UI_Manager.soundEffectsVolume);
        rb.velocity = new Vector2(0, dashDownSpeed);
        animator.Play("Jump");
        // A dive also uses up a jump, the same as Jump.
        jumpCount -= 1;
    }

    void Dash(int direction)
    {
        audioSource.PlayOneShot(dashSound, UI_Manager.soundEffectsVolume);
        rb.velocity = new Vector2(dashSpeed*direction, dashHeight);
        canDash = false;

        if (direction == 1)
        {
            dashedRight = true;
            canDashRight = false;
            // The clip depends on which side of the boss the player is on, so the same direction
            // can show the opposite clip.
            if (CheckRelativePos(playerPosition, bossPosition) == 1)
            {
                // "Empty" is played first so that Dash_Right or Dash_Left can start again even
                // when it was the last clip played.
                animator.Play("Empty");
                animator.Play("Dash_Right");
            }
            else
            {
                animator.Play("Empty");
                animator.Play("Dash_Left");
            }
        }
        else
        {
            dashedLeft = true;
            canDashLeft = false;
            if (CheckRelativePos(playerPosition, bossPosition) == 1)
            {
                animator.Play("Empty");
                animator.Play("Dash_Left");
            }
            else
            {
                animator.Play("Empty");
                animator.Play("Dash_Right");
            }
        }
    }

    void ResetDash(int direction)
    {
        if (direction == 1)
        {
            canDashRight = true;
        }
        else
        {
            canDashLeft = true;
        }
        // Any re-arm clears both dash flags, because both reset checks run every frame.
        dashedRight = false;
        dashedLeft = false;
    }
}
