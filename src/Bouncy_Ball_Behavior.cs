/*
 * Launches a spawned ball in a random direction and removes it after a delay. Start picks one of
 * four quadrants with equal odds and draws an angle inside it that stays separationAngle degrees
 * away from both axes. It then sets the Rigidbody2D velocity from that angle, and the static
 * true-wraith flag on Game_Flow selects the alternate speed and lifetime. The FadeOut coroutine
 * waits, plays the outro animation and destroys the object one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This script controls the bouncy ball behavior in game
public class Bouncy_Ball_Behavior : MonoBehaviour
{
    // Necessary variables
    public Animator anim;

    // Serialized variables
    [SerializeField]
    private float velocity;
    [SerializeField]
    private float separationAngle;
    [SerializeField]
    private float destroyTime;
    [SerializeField]
    private float velocityTW;
    [SerializeField]
    private float destroyTimeTW;

    //Private variables
    private Rigidbody2D rb;
    private float angle;
    private float randVal;
    private bool dying;

    // MonoBehaviours
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();

        // Randomly choosing a quadrant
        randVal = Random.value;
        
        // Each branch covers a quarter of Random.value's range. With separationAngle 15, a value
        // of 0.6 picks the third quadrant and an angle between 195 and 255 degrees.
        if (randVal < 0.25)
        {
            angle = Random.Range(separationAngle, 90f-separationAngle);
        }
        else if (randVal < 0.5)
        {
            angle = Random.Range(90f+separationAngle, 180f - separationAngle);
        }
        else if (randVal < 0.75)
        {
            angle = Random.Range(180f+separationAngle, 270f - separationAngle);
        }
        else
        {
            angle = Random.Range(270f+separationAngle, 360f - separationAngle);
        }

        // Moving the ball towards the random trajectory
        if (Game_Flow.trueWraithMode)
        {
            // Cos and sin of the angle form a unit direction scaled by the speed, so the ball
            // moves at exactly velocityTW, or velocity below, along that angle.
            rb.velocity = new Vector3(velocityTW * Mathf.Cos(Mathf.Deg2Rad * angle), velocityTW * Mathf.Sin(Mathf.Deg2Rad * angle));
        }
        else
        {
            rb.velocity = new Vector3(velocity * Mathf.Cos(Mathf.Deg2Rad * angle), velocity * Mathf.Sin(Mathf.Deg2Rad * angle));
        }

        // Plays an animation and then destroys the ball after a few seconds
        StartCoroutine(FadeOut());
    }

    // Coroutines
    IEnumerator FadeOut()
    {
        if (Game_Flow.trueWraithMode)
        {
            yield return new WaitForSeconds(destroyTimeTW);
        }
        else
        {
            yield return new WaitForSeconds(destroyTime);
        }
        
        anim.Play("BouncyBallOutro");
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
