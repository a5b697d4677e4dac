/*
 * Counts down to a blinking phase and an explosion, and draws a circle outline around itself.
 * Update starts Blinking and calls Explode once each, guarded by flags. Explode kills the cached
 * player if any layer 8 collider lies within radius, then destroys the bomb, which also ends the
 * blinking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb_Behavior : MonoBehaviour
{
    [SerializeField]
    private float radius, startBlinkingTime, explosionTime, blinkTime, blinkMultiplier;
    [SerializeField]
    private int lineSegments;
    private Player playerScript;
    private SpriteRenderer sr;
    private bool hasExploded;
    private bool startedBlinking;
    private float alpha;
    private LineRenderer lr;
    private int points;
    private float radDegrees;
    // Start is called before the first frame update
    void Start()
    {
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        sr = GetComponentInChildren<SpriteRenderer>();
        lr = GetComponent<LineRenderer>();
        alpha = 0f;

        //lineseg
        lr.useWorldSpace = false;
        lr.positionCount = lineSegments + 1;                                    //+ 1 because it has to connect at the end
        points = lineSegments + 1;
        for (int i = 0; i < points; i++)
        {
            // With lineSegments 4 the angles are 0, 90, 180, 270 and 360 degrees, so the last
            // point lands on the first and closes the ring.
            radDegrees = Mathf.Deg2Rad * ((float)i / lineSegments * 360);       //r = 2 * (radius + 7) because scale is 2
            lr.SetPosition(i, new Vector3(2 * (radius + 7) * Mathf.Sin(radDegrees), 2 * (radius + 7) * Mathf.Cos(radDegrees), 0));
        }
    }

    // Update is called once per frame
    void Update()
    {
        startBlinkingTime -= Time.deltaTime;
        explosionTime -= Time.deltaTime;

        if (startBlinkingTime <= 0 && !startedBlinking)
        {
            StartCoroutine(Blinking());
            startedBlinking = true;
        }

        if (explosionTime <= 0 && !hasExploded)
        {
            Explode();
            hasExploded = true;
        }
    }

    private void Explode()
    {
        
        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, radius);

        foreach (Collider2D hit in hitColliders)
        {
            if (hit.gameObject.layer == 8)
            {
                // Death is called on the player found in Start, not on the hit object, and once
                // for each matching collider.
                playerScript.Death();
            }
        }

        Destroy(gameObject);
    }

    private IEnumerator Blinking()
    {
        // Alpha is applied before it toggles, so the first pass hides the sprite. With
        // blinkMultiplier 2 the waits are 0.5, 0.25, 0.125 and so on, shorter each time but still
        // positive, so the loop runs until the bomb is destroyed.
        while(blinkTime > 0)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);

            if (alpha == 0)
            {
                alpha = 1f;
            }
            else
            {
                alpha = 0f;
            }
            yield return new WaitForSeconds(blinkTime);
            blinkTime /= blinkMultiplier;
        }
    }
}
