/*
 * Drives a homing projectile that steers toward the player and fires bullets at intervals. Start
 * finds the player and boss by tag, schedules the object's destruction and first shot from the
 * mode-dependent timings, and records which side of the player the boss is on. Update keeps the
 * audio in step with the pause flag, steers through angular velocity while moving at a constant
 * speed, and spawns a bullet each time the reload time passes.
 */
using UnityEngine;

// This scripts controls the behavior of the boss charging shot
public class Follow_Behavior : MonoBehaviour
{
    // Public variables
    public AudioClip projectileSound;
    public GameObject bullet;

    // Serialized variables
    [SerializeField]
    private float followSpeed;
    [SerializeField]
    private float rotateSpeed;
    [SerializeField]
    private float timeToShoot;
    [SerializeField]
    private float destroyTime;
    [SerializeField]
    private float timeToShootTW;
    [SerializeField]
    private float destroyTimeTW;

    // Private variables
    private Transform player;
    private Transform boss;
    private Rigidbody2D rb;
    private AudioSource audioSource;
    private Vector2 dir;
    private float rotateAmount;
    private float reload;
    private bool startLeft;

    // MonoBehaviours
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        player = GameObject.FindWithTag("Player").transform;
        boss = GameObject.FindWithTag("Boss").transform;
        rb = GetComponent<Rigidbody2D>();

        if (Game_Flow.trueWraithMode)
        {
            reload = timeToShootTW + Time.time;
            Destroy(gameObject, destroyTimeTW);
        }
        else
        {
            reload = timeToShoot + Time.time;
            Destroy(gameObject, destroyTime);
        }


        // startLeft is fixed for the object's whole life and decides whether it travels along its
        // negative or positive local x axis.
        if (boss.position.x > player.position.x)
        {
            startLeft = true;
        }
        else
        {
            startLeft = false;
        }
    }

    void Update()
    {
        // Pauses the sound when the game is paused
        if (UI_Manager.paused && audioSource != null && audioSource.isPlaying)
        {
            audioSource.Pause();
        }
        else if (!UI_Manager.paused && audioSource != null && !audioSource.isPlaying)
        {
            audioSource.UnPause();
        }

        // Follows the player for a certain amount of time and then delploys as a bullet if positioned towards the platform
        dir = (Vector2)player.position - rb.position;
        dir.Normalize();

        if (startLeft)
        {
            // The z of the cross product is signed by which side of the travel direction the
            // player lies on, so it turns the body toward the player and shrinks to zero once
            // aligned.
            rotateAmount = Vector3.Cross(dir, transform.right).z;
            rb.angularVelocity = rotateAmount * rotateSpeed;
            rb.velocity = -transform.right * followSpeed;
        }
        else
        {
            rotateAmount = Vector3.Cross(dir, -transform.right).z;
            rb.angularVelocity = rotateAmount * rotateSpeed;
            rb.velocity = transform.right * followSpeed;
        }

        // reload is an absolute time and is pushed forward after each shot. With timeToShoot 2, a
        // shot fires about every two seconds until the scheduled Destroy.
        if (Time.time > reload)
        {
            audioSource.PlayOneShot(projectileSound, UI_Manager.soundEffectsVolume);
            Instantiate(bullet, transform.position, Quaternion.identity);

            if (Game_Flow.trueWraithMode)
            {
                reload = timeToShootTW + Time.time;
            }
            else
            {
                reload = timeToShoot + Time.time;
            }
        }
    }

}
