/*
 * Drives a sword that starts facing away from the player, turns toward them, locks on and flies in
 * a straight line. Update runs a four-step state machine: Rotate turns until within
 * angleSeparation degrees of the player direction, Seek captures that direction once, and Seeking
 * moves along it with the embed collider on. Embed, entered only through SetEmbedState, plays the
 * end animation and sound once before DestroySelf fades and removes the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sword_Behavior : MonoBehaviour
{
    public Animator anim;

    public AudioClip swordEmbedSound;

    public AudioClip swordLockOnSound;

    public BoxCollider2D embedCol;

    private AudioSource audioSource;

    private Transform player;

    private SpriteRenderer sr;

    private Vector3 dir;

    private Vector3 playerPos;

    private Vector3 dist;

    private Quaternion q;

    [SerializeField] private float rotationSpeed;
    
    [SerializeField] private float seekSpeed;

    [SerializeField] private float angleSeparation;

    [SerializeField] private float destroyTime;

    private float angle;

    private bool embedSoundPlayed;
    
    private State state;

    private enum State
    {
        Rotate,
        Seek,
        Seeking,
        Embed
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        
        player = GameObject.FindWithTag("Player").transform;
        
        sr = GetComponentInChildren<SpriteRenderer>();

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);

        embedCol.enabled = false;

        state = State.Rotate;

        dir = player.position - transform.position;

        // The offset is expressed in the player's local frame and 180 is added so the sword starts
        // pointing away; with an unrotated player directly to the right, atan2 gives 0 and the
        // sword starts at 180.
        dir = player.transform.InverseTransformDirection(dir);
        
        angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180;
        
        transform.eulerAngles = new Vector3(0, 0, angle);
    }

    void Update()
    {
        switch (state)
        {
            case State.Rotate: //Rotating
                dir = player.position - transform.position;

                angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                q = Quaternion.AngleAxis(angle, Vector3.forward);

                // Turns at most rotationSpeed degrees per second toward the player direction.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, q, rotationSpeed * (Time.deltaTime));
                
                // Atan2 returns -180 to 180 while eulerAngles.z is 0 to 360, so the target is
                // mapped into the same range before comparing; -90 becomes 270.
                angle = GetPositiveAngle(angle);

                if (angle <= transform.eulerAngles.z + angleSeparation && angle >= transform.eulerAngles.z - angleSeparation)
                {
                    state = State.Seek;

                    audioSource.PlayOneShot(swordLockOnSound, UI_Manager.soundEffectsVolume);
                }

                break;

            case State.Seek: //"Locking On"
                transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);

                playerPos = player.position;

                dist = playerPos - transform.position;

                // The direction is taken once here and never updated, so the sword flies straight
                // at where the player was.
                dist.Normalize();

                state = State.Seeking;

                break;
            
            case State.Seeking: //Seeking out and firing at the player
                embedCol.enabled = true;

                transform.position += new Vector3(dist.x * seekSpeed * Time.deltaTime, dist.y * seekSpeed * Time.deltaTime, 0);

                // Schedules removal of the sword destroyTime+5 seconds after this call.
                Destroy(gameObject, destroyTime+5);

                break;
            
            case State.Embed: //Embedded on player
                if (!embedSoundPlayed)
                {
                    anim.Play("Sword_End");

                    embedSoundPlayed = true;

                    audioSource.PlayOneShot(swordEmbedSound, UI_Manager.soundEffectsVolume);
                }

                StartCoroutine(DestroySelf());

                break;
        }
    }

    private IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(destroyTime);

        anim.Play("Sword_FadeOut");

        yield return new WaitForSeconds(0.5f);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Signed angle in degrees from from to to around axis n: from right to up with n forward gives
    /// atan2(1, 0) = 90.
    /// </summary>
    public float SignedAngle(Vector3 from, Vector3 to, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(from, to)),
            Vector3.Dot(from, to)) * Mathf.Rad2Deg;
    }

    public float GetPositiveAngle(float angle)
    {
        if (angle < 0)
        {
            return angle + 360;
        }

        return angle;
    }

    public void SetEmbedState()
    {
        state = State.Embed;
    }
}
