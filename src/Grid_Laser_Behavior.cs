/*
 * Runs one laser of a grid from warning through firing to shutdown. Each frame, Update pauses or
 * resumes its audio and casts along the local right axis against layer 13, clipping the beam,
 * damage box and impact particles at the first platform hit. It then advances a state machine:
 * Warning counts down, PoweringOn starts Widen once, Widen sets Activated when done, and Activated
 * counts down to Deactivated. VibratingBeam runs from Start but animates width and texture scroll
 * only while Activated, and it shares the thickness field with Widen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script controls the behavior for each grid laser spawned
public class Grid_Laser_Behavior : MonoBehaviour
{
    // Necessary variables
    public AudioClip laserSound;
    public AudioSource audio;
    public bool isMainLaser;
    public Renderer laserBeamMaterial;
    public GameObject particleObj;

    // Serialized variables
    [SerializeField]
    private float laserWarningTime;
    [SerializeField]
    private float laserDeactivateTime;
    [SerializeField]
    private float length;
    [SerializeField]
    private float opacity;
    [SerializeField]
    private float width;
    [SerializeField]
    private float widthStep;
    [SerializeField]
    private float widenTime;
    
    // Private variables
    private RaycastHit2D[] hit;
    private float deactivateTimer;
    private float warningTimer;
    private float thickness;
    /// <summary>
    /// Lets the PoweringOn branch act once, since that state lasts for many frames until Widen
    /// finishes.
    /// </summary>
    private bool poweringOn;
    private Transform player;
    private BoxCollider2D dmgCol;
    private LineRenderer lr;
    private ParticleSystem ps;
    private Coroutine widthCoroutine;
    private State state;
    
    private enum State
    {
        Warning,
        PoweringOn,
        Activated,
        Deactivated
    }

    // MonoBehaviours
    void Start()
    {
        dmgCol = GetComponent<BoxCollider2D>();
        lr = GetComponent<LineRenderer>();
        ps = particleObj.GetComponent<ParticleSystem>();

        // Default values
        poweringOn = false;
        dmgCol.enabled = false;
        lr.enabled = false;
        // Point 0 is set once at the start position, and Update only moves point 1.
        lr.SetPosition(0, transform.position);
        lr.startColor = new Color(1f, 1f, 1f, opacity);
        lr.endColor = new Color(1f, 1f, 1f, opacity);
        deactivateTimer = laserDeactivateTime;
        warningTimer = laserWarningTime;
        state = State.Warning;

        StartCoroutine(VibratingBeam());
    }

    void Update()
    {
        // Pauses the sound when the game is paused
        if (UI_Manager.paused && audio != null && audio.isPlaying)
        {
            audio.Pause();
        }
        else if (!UI_Manager.paused && audio != null && !audio.isPlaying)
        {
            audio.UnPause();
        }

        // Checks if it hits something and stops processing the laser in this trajectory
        hit = Physics2D.RaycastAll(transform.position, transform.right, length, 1 << 13);
        if (hit.Length != 0)
        {
            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.gameObject.layer == 13) // Platform layer (hits)
                {
                    lr.SetPosition(1, hit[i].point);
                    // Size is the distance to the hit point and the offset is half of it, so the
                    // box spans from the origin to the hit along local x. A hit 40 units away
                    // gives size 40 and offset 20.
                    dmgCol.size = new Vector2((new Vector2(transform.position.x, transform.position.y) - hit[i].point).magnitude, dmgCol.size.y);
                    dmgCol.offset = new Vector2((new Vector2(transform.position.x, transform.position.y) - hit[i].point).magnitude / 2f, dmgCol.offset.y);
                    particleObj.transform.position = new Vector3(hit[i].point.x, hit[i].point.y, 0);
                    break;
                }
            }
        }
        else // No hits processed
        {
            lr.SetPosition(1, transform.position + transform.right * length);
            dmgCol.size = new Vector2(length, dmgCol.size.y);
            dmgCol.offset = new Vector2(length / 2f, dmgCol.offset.y);
            // With nothing hit, the impact particles are moved far away from the play area.
            particleObj.transform.position = new Vector3(1000, 1000, 0);
        }

        // Powers from different warning states per laser
        switch (state)
        {
            // Laser is in warning state, there is a beep that plays
            case State.Warning:
                // The state check runs before the countdown, so the switch happens one frame after
                // warningTimer drops below zero.
                if (warningTimer < 0)
                {
                    state = State.PoweringOn;
                }
                warningTimer -= Time.deltaTime;
                break;

            // Laser is no longer in warning state and is powering on
            case State.PoweringOn:
                if (!poweringOn)
                {
                    if (isMainLaser)
                    {
                        audio.PlayOneShot(laserSound, UI_Manager.soundEffectsVolume);
                    }
                    lr.enabled = true;
                    poweringOn = true;
                    // Keeps the handle so Widen can stop itself when it finishes.
                    widthCoroutine = StartCoroutine(Widen());
                }
                break;

            case State.Activated:
                // As in Warning, the check comes before the countdown, so the collider stays on
                // for one more frame after the timer passes zero.
                if (deactivateTimer < 0)
                {
                    state = State.Deactivated;
                }
                if (!ps.isPlaying)
                {
                    ps.Play();
                }
                deactivateTimer -= Time.deltaTime;
                dmgCol.enabled = true;
                lr.enabled = true;
                break;
                
            case State.Deactivated:
                dmgCol.enabled = false;
                lr.enabled = false;
                break;
        }
    }

    // Coroutines
    IEnumerator Widen()
    {
        thickness = 0;

        // Thickness grows by widthStep every widenTime seconds. With width 10, step 2 and time
        // 0.05, the beam shows 0, 2, 4, 6, 8 over about a quarter second, and thickness ends at
        // 10.
        while (thickness < width)
        {
            lr.startWidth = thickness;
            lr.endWidth = thickness;
            thickness += widthStep;
            yield return new WaitForSeconds(widenTime);
        }

        // After growing, the beam shows thin and faint for 0.1 seconds, then jumps to full width
        // and opacity as it becomes active.
        lr.startColor = new Color(1f, 1f, 1f, 0.2f);
        lr.endColor = new Color(1f, 1f, 1f, 0.2f);
        lr.startWidth = 1.5f;
        lr.endWidth = 1.5f;

        yield return new WaitForSeconds(0.1f);

        lr.startWidth = 13.5f;
        lr.endWidth = 13.5f;
        lr.startColor = new Color(1f, 1f, 1f, 1f);
        lr.endColor = new Color(1f, 1f, 1f, 1f);
        state = State.Activated;

        StopCoroutine(widthCoroutine);
    }

    IEnumerator VibratingBeam()
    {
        bool decreasing = true;
        // Widen later resets thickness to 0 and grows it, so on activation this loop starts from
        // Widen's final value rather than 12.
        thickness = 12;
        int counter = 0;
        while (true)
        {
            if (state == State.Activated)
            {
                // While active, the width steps by 0.5 down to 6.5, up to 8.5 and back. The
                // turn-around does not wait, so the direction flips and the next step follows in
                // the same frame.
                if (decreasing)
                {
                    if (thickness > 6.5f)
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
                    if (thickness < 8.5f)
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
                // Each step shifts the texture offset a further -0.05 in x, so the beam's surface
                // scrolls.
                laserBeamMaterial.material.SetTextureOffset("_MainTex", new Vector2(counter * -0.05f, 0));
                lr.startWidth = thickness;
                lr.endWidth = thickness;
            }
            else
            {
                // Outside Activated, including after Deactivated, the loop only polls every 0.1
                // seconds and never exits on its own.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
