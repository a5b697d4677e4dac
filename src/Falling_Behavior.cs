using UnityEngine;

// This script makes the meteors fall down due to gravity
public class Falling_Behavior : MonoBehaviour
{
    // Necessary variables
    public Animator animator;

    // Serialized variables
    [SerializeField]
    private float gravity;
    [SerializeField]
    private float destroyTime;

    // Private variables
    private float yVelocity;
    private bool isDying;

    // MonoBehaviours
    void Start()
    {
        // The meteor falls down if it is above the platform or goes up if it is below the platform
        if (transform.position.y < 0)
        {
            // Meteors spawned below y = 0 get a flipped gravity, so they move up toward the
            // platform.
            gravity = -gravity;
        }

        // Default yVelocity
        yVelocity = 0;
        // At this point yVelocity is 0, so this Translate does not move the meteor. It only begins
        // the first velocity step.
        transform.Translate(0, yVelocity * Time.deltaTime, 0);
        yVelocity += gravity * Time.deltaTime;
    }

    void Update()
    {
        // Changes the speed of the meteor by adding to its yVelocity based on the gravity value
        if (!isDying)
        {
            yVelocity += gravity * Time.deltaTime;
            transform.Translate(0, yVelocity * Time.deltaTime, 0);
        }

        // Destroy the object if it goes out of bounds
        if (transform.position.y > 225 || transform.position.y < -225)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 12 || col.gameObject.layer == 13)
        {
            // The guard keeps a second hit from restarting the end clip or scheduling another
            // Destroy. Movement also stops while the meteor is dying.
            if (!isDying)
            {
                isDying = true;
                animator.Play("Meteor_End");
                Destroy(gameObject, destroyTime);
            }
        }
    }
}
