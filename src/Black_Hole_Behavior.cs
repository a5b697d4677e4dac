/*
 * Pulls the Player-tagged object toward this object while it overlaps the trigger, then plays an
 * outro and removes itself once a countdown runs out. Start caches the player's Rigidbody2D, which
 * the trigger callbacks push and whose gravityScale the countdown and trigger exit reset to
 * playerGrav.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Black_Hole_Behavior : MonoBehaviour
{
    public AudioSource audio;
    public AudioClip BlackHoleSound;
    
    [SerializeField]
    private float radius, playerGrav, force, forceMultiplier, destroyTime;
    public Animator anim;

    private GameObject player;
    private Rigidbody2D rb;
    private Vector2 direction;
    private float distance;
    private int points;
    private float radDegrees;
    private bool fadingOut;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");
        rb = player.GetComponent<Rigidbody2D>();
        audio.PlayOneShot(BlackHoleSound, UI_Manager.soundEffectsVolume);
    }

    // Update is called once per frame
    void Update()
    {
        destroyTime -= Time.deltaTime;
        // The fadingOut flag keeps the coroutine from starting again on later frames while the
        // outro plays.
        if (destroyTime < 0 && !fadingOut)
        {
            fadingOut = true;
            rb.gravityScale = playerGrav;
            StartCoroutine(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        anim.Play("BlackHoleOutro");
        yield return new WaitForSeconds(1.1f);
        Destroy(gameObject);
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.layer == 8)
        {
            direction = transform.position - player.transform.position;
            distance = direction.magnitude;
            direction.Normalize();
            // The force grows as the player nears: with radius 2 and distance 4 the scale is 0.5
            // times forceMultiplier times force, pointed at the centre.
            rb.AddForce(radius/distance * forceMultiplier * force * direction);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.layer == 8)
        {
            rb.gravityScale = playerGrav;
        }
    }
}
