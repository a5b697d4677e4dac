/*
 * Runs a wall-mounted laser that sweeps around its z axis and cycles through off, powering on and
 * on, repeating until timesActivated equals numActivations, when it destroys itself. Start picks a
 * starting angle and sweep direction from the spawn quadrant. Update then clips the beam and its
 * damage box to the first layer 12 or 13 hit and drives the state machine. Widen grows the line
 * while powering on and is the only code that sets the state to Activated. VibratingBeam runs for
 * the object's whole life and, only while Activated, pulses the width and scrolls the texture;
 * both coroutines write the shared thickness field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stationary_Laser : MonoBehaviour
{
    public AudioClip laserSound;

    public AudioSource audio;

    public Renderer laserBeamMaterial;

    public GameObject particleObj;

    /// <summary>
    /// Sweep speed in degrees per second; rotationSpeedTW replaces it while
    /// Game_Flow.trueWraithMode is set.
    /// </summary>
    [SerializeField] private float rotationSpeed;

    [SerializeField] private float rotationSpeedTW;

    [SerializeField] private float laserActivateTime; //Time when the laser is off

    [SerializeField] private float laserDeactivateTime; //Time when the laser is on

    /// <summary>
    /// Maximum ray distance, and the beam's length when nothing is hit.
    /// </summary>
    [SerializeField] private float length;

    /// <summary>
    /// Number of on-periods before the object destroys itself; it is compared for equality with the
    /// int timesActivated in the Deactivated state.
    /// </summary>
    [SerializeField] private float numActivations;

    /// <summary>
    /// Alpha of the line while powering on and after each shutdown; Widen forces full alpha once it
    /// finishes.
    /// </summary>
    [SerializeField] private float opacity;

    [SerializeField] private float width;

    /// <summary>
    /// Widen adds widthStep every widenTime seconds until reaching width: with width 8 and step 2
    /// it shows 0, 2, 4, 6 and then stops, and a step of zero or less never leaves the loop.
    /// </summary>
    [SerializeField] private float widthStep;

    [SerializeField] private float widenTime;

    private BoxCollider2D dmgCol;

    private LineRenderer lr;

    private ParticleSystem ps;

    private Coroutine widthCoroutine;

    private RaycastHit2D[] hit;

    private Vector3 dir;
    
    private Quaternion q;

    private float angle;

    private float dist;
    
    private float activateTimer; //Activation time

    private float deactivateTimer; //Deactivation time

    /// <summary>
    /// Shared by Widen and VibratingBeam, so the pulsing starts from whatever value Widen left.
    /// </summary>
    private float thickness;

    private int timesActivated;

    /// <summary>
    /// Either +1 or -1, multiplied into the rotation so the sweep runs counterclockwise or
    /// clockwise.
    /// </summary>
    private int rotationDirection;

    /// <summary>
    /// Set once the PoweringOn branch has started Widen, so the sound and coroutine start once per
    /// cycle; it is cleared on returning to Deactivated.
    /// </summary>
    private bool poweringOn;

    private State state;

    private enum State
    {
        Deactivated,
        PoweringOn,
        Activated,
    }

    void Start()
    {
        dmgCol = GetComponent<BoxCollider2D>();

        lr = GetComponent<LineRenderer>();

        ps = particleObj.GetComponent<ParticleSystem>();

        timesActivated = 0;

        poweringOn = false;
        
        dmgCol.enabled = false;

        lr.enabled = false;

        // The beam's start point is written only here, in world space at the spawn position.
        lr.SetPosition(0, transform.position);

        lr.startColor = new Color(1, 1, 1, opacity);

        lr.endColor = new Color(1, 1, 1, opacity);

        // Picks the starting angle and sweep direction from the spawn quadrant, each pair with a
        // 50% chance; the branches that set no angle keep the rotation the object spawned with.
        if (transform.position.y > 0) //If spawned on top wall
        {
            if (transform.position.x > 0) //Spawned on far right
            {
                if (Random.value < 0.5)
                {
                    transform.eulerAngles = new Vector3(0, 0, 270);

                    rotationDirection = -1;
                }
                else
                {
                    transform.eulerAngles = new Vector3(0, 0, 180);

                    rotationDirection = 1;
                }
            }
            else //Spawned on far left
            {
                if (Random.value < 0.5)
                {
                    transform.eulerAngles = new Vector3(0, 0, -90);

                    rotationDirection = 1;
                }
                else
                {
                    rotationDirection = -1;
                }   
            }
        }
        else
        {
            if (transform.position.x > 0) //Spawned on bottom wall far-right
            {
                if (Random.value < 0.5)
                {
                    transform.eulerAngles = new Vector3(0, 0, 90);

                    rotationDirection = 1;
                }
                else
                {
                    transform.eulerAngles = new Vector3(0, 0, 180);

                    rotationDirection = -1;
                }
            }
            else //Spawned on bottom wall far-left
            {
                if (Random.value < 0.5)
                {
                    rotationDirection = 1;
                }
                else
                {
                    transform.eulerAngles = new Vector3(0, 0, 90);

                    rotationDirection = -1;
                }
            }
        }

        activateTimer = laserActivateTime;

        deactivateTimer = laserDeactivateTime;

        state = State.Deactivated;

        // Started once and never stopped; it idles in 0.1 s waits until the state is Activated.
        StartCoroutine(VibratingBeam());
    }

    void Update()
    {
        //Audio---------------------
        if (UI_Manager.paused && audio != null && audio.isPlaying)
        {
            audio.Pause();
        }
        else if (!UI_Manager.paused && audio != null && !audio.isPlaying)
        {
            audio.UnPause();
        }
        //--------------------------

        if (Game_Flow.trueWraithMode)
        {
            // Degrees per second times the direction sign, scaled by frame time so the sweep rate
            // does not depend on frame rate.
            transform.Rotate(Vector3.forward, rotationSpeedTW*rotationDirection*Time.deltaTime);
        }
        else
        {
            transform.Rotate(Vector3.forward, rotationSpeed*rotationDirection*Time.deltaTime);
        }

        // The mask 1 << 12 | 1 << 13 limits the ray to layers 12 and 13, cast along the laser's
        // local right axis up to length.
        hit = Physics2D.RaycastAll(transform.position, transform.right, length, 1 << 12 | 1 << 13);

        if (hit.Length != 0)
        {
            // The first entry whose layer is 12 or 13 clips the beam, and with the mask above that
            // is the array's first entry.
            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.gameObject.layer == 12 || hit[i].collider.gameObject.layer == 13)
                {
                    lr.SetPosition(1, hit[i].point);

                    // The box runs along local x from the laser to the hit: size is the distance
                    // and offset is half of it, so a hit 6 units away gives size 6 centred at 3.
                    dmgCol.size = new Vector2((new Vector2(transform.position.x, transform.position.y) - hit[i].point).magnitude, dmgCol.size.y);

                    dmgCol.offset = new Vector2((new Vector2(transform.position.x, transform.position.y) - hit[i].point).magnitude/2, dmgCol.offset.y);

                    particleObj.transform.position = new Vector3(hit[i].point.x, hit[i].point.y, 0);

                    break;
                }
            }
        }
        else
        {
            lr.SetPosition(1, transform.position + transform.right*length);

            dmgCol.size = new Vector2(length, dmgCol.size.y);

            dmgCol.offset = new Vector2(length/2, dmgCol.offset.y);

            // Parks the hit particles far from the play area while the beam reaches full length.
            particleObj.transform.position = new Vector3(1000, 1000, 0);
        }

        switch (state)
        {
            case State.Deactivated: //Deactivated
                // Checked before the countdown, so after the last on-period the object is
                // destroyed on its next Deactivated frame.
                if (timesActivated == numActivations)
                {
                    Destroy(gameObject);
                }

                // The timer is tested before it is decremented, so PoweringOn takes effect next
                // frame and the beam stays off this frame.
                if (activateTimer < 0)
                {
                    state = State.PoweringOn;

                    activateTimer = laserActivateTime;
                }

                // Particles still playing means the laser has just left Activated, so the dim
                // opacity that Widen overrode is restored before they stop.
                if (ps.isPlaying)
                {
                    lr.startColor = new Color(1, 1, 1, opacity);

                    lr.endColor = new Color(1, 1, 1, opacity);

                    ps.Stop();
                }

                activateTimer -= Time.deltaTime;
                
                dmgCol.enabled = false;

                lr.enabled = false;

                break;

            case State.PoweringOn: //Powering On
                // The state stays PoweringOn until Widen sets Activated; the flag keeps the sound
                // and Widen from restarting every frame.
                if (!poweringOn)
                {
                    audio.PlayOneShot(laserSound, UI_Manager.soundEffectsVolume);

                    lr.enabled = true;

                    poweringOn = true;

                    widthCoroutine = StartCoroutine(Widen());
                }

                break;


            case State.Activated: //Activated
                // Leaving Activated counts one finished on-period, but the collider and line stay
                // enabled for the rest of this frame.
                if (deactivateTimer < 0)
                {
                    state = State.Deactivated;

                    poweringOn = false;

                    deactivateTimer = laserDeactivateTime;

                    timesActivated++;
                }

                if (!ps.isPlaying)
                {
                    ps.Play();
                }

                deactivateTimer -= Time.deltaTime;

                dmgCol.enabled = true;

                lr.enabled = true;
                
                break;
        }
    }

    /// <summary>
    /// Grows the line from zero in widthStep increments, flashes it thin and faint for 0.1 s, then
    /// sets full width and alpha and switches to Activated, after which VibratingBeam takes over
    /// the width.
    /// </summary>
    IEnumerator Widen()
    {
        thickness = 0f;

        while (thickness < width)
        {
            lr.startWidth = thickness;

            lr.endWidth = thickness;

            thickness += widthStep;

            yield return new WaitForSeconds(widenTime);
        }

        lr.startColor = new Color(1, 1, 1, 0.2f);

        lr.endColor = new Color(1, 1, 1, 0.2f);

        lr.startWidth = 2;

        lr.endWidth = 2;

        yield return new WaitForSeconds(0.1f);


        lr.startWidth = 16;

        lr.endWidth = 16;

        lr.startColor = new Color(1, 1, 1, 1);

        lr.endColor = new Color(1, 1, 1, 1);

        state = State.Activated;

        StopCoroutine(widthCoroutine);
    }

    /// <summary>
    /// While Activated, swings thickness between 9 and 11 in 0.5 steps with a very short wait per
    /// step; from the starting 12 it goes 11.5, 11, down to 9, then back up to 11. An iteration
    /// that flips direction does not yield, but the one after it always does.
    /// </summary>
    IEnumerator VibratingBeam()
    {
        thickness = 12f;

        bool decreasing = true;

        int counter = 0;

        while (true)
        {
            if (state == State.Activated)
            {
                if (decreasing)
                {
                    if (thickness > 9f)
                    {
                        thickness -= 0.5f;

                        yield return new WaitForSeconds(0.001f);
                    }
                    else
                    {
                        decreasing = false;
                    }
                }
                else
                {
                    if (thickness < 11f)
                    {
                        thickness += 0.5f;

                        yield return new WaitForSeconds(0.001f);
                    }
                    else
                    {
                        decreasing = true;
                    }
                }

                counter++;

                // counter is never reset, so the scroll continues from where it stopped in the
                // previous activation.
                laserBeamMaterial.material.SetTextureOffset("_MainTex", new Vector2(counter*-0.05f, 0));

                lr.startWidth = thickness;

                lr.endWidth = thickness;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
