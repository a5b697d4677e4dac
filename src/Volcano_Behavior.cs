using UnityEngine;

/// <summary>
/// Thrown hazard that flies on a random ballistic arc and ends its animation on touching the
/// player.
/// </summary>
public class Volcano_Behavior : MonoBehaviour
{
    //Editor Settings
    [SerializeField] private float minSpeed;
    [SerializeField] private float maxSpeed;
    [SerializeField] private float gravity;
    [SerializeField] private float minLaunchAngle;
    [SerializeField] private float maxLaunchAngle;
    [SerializeField] private float destroyTime;

    //Editor References
    public Animator animator;

    //Program variables
    private float speed;
    private float launchAngle;
    private float xVelocity;
    private float yVelocity;
    private bool isDying;

    private void Start()
    {
        //Set launch angle and speed
        launchAngle = UnityEngine.Random.Range(minLaunchAngle, maxLaunchAngle);
        speed = UnityEngine.Random.Range(minSpeed, maxSpeed);

        //Project speed and take gravity into account
        xVelocity = speed * Mathf.Cos(Mathf.Deg2Rad * launchAngle);
        yVelocity = speed * Mathf.Sin(Mathf.Deg2Rad * launchAngle);
        // Moves one step at once so the first frame already shows motion; gravity should be
        // negative to pull downward.
        transform.Translate(xVelocity * Time.deltaTime, yVelocity * Time.deltaTime, 0);
        yVelocity += gravity * Time.deltaTime;
    }

    private void Update ()
    {
        if (isDying == false)
        {
            transform.Translate(xVelocity * Time.deltaTime, yVelocity * Time.deltaTime, 0);
            yVelocity += gravity * Time.deltaTime;
        }

        //Destroy if really low or high
        if (transform.position.y > 250f || transform.position.y < -225f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        //Trigger trap. Palyer layer = 12, physics ignored by aura layer = 13
        if(col.gameObject.layer == 12 && !isDying)
        {
            isDying = true;
            animator.Play("Spikeball_End");
            // The delay lets the end animation play before removal.
            Destroy(gameObject, destroyTime);
        }
    }
}
