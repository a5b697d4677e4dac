using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks one random tendril when the player is in the trigger, warns, then attacks and fires one
/// projectile, and allows a new pick after attackTime.
/// </summary>
public class Tendril_Attack : MonoBehaviour
{
    public Animator[] animators;

    public GameObject[] tendrils;

    public GameObject projectile; //Projectile to shoot

    [SerializeField] private float rotationSpeed; //Rotation speed of the tentacle seeks

    [SerializeField] private float projectileSpeed; //Speed for projectile

    [SerializeField] private float timeActive; //Amount of seconds before the attack starts

    [SerializeField] private float attackTime; //Amount of seconds the attack lasts

    [SerializeField] private float tendrilShootTime; //Amount of seconds until a projectile is fired

    private GameObject tendrilProjectile; //The single projectile

    private Vector2 dir; //Direction to player

    private Vector2 dirTemp;

    private Quaternion rot;

    private Transform player;

    private int tendrilNum;

    private int chosenTendril;

    private int previousTendril;

    private float angle;

    private bool activeTendril;

    void Start()
    {
        player = GameObject.FindWithTag("Player").transform;
        
        tendrilNum = tendrils.Length;

        previousTendril = 0;

        activeTendril = false;
    }

    void Update()
    {
        if (activeTendril) //Rotate the active tendril toward the player
        {
            dir = player.position - tendrils[chosenTendril].transform.position;

            // Arguments are swapped (x, y) and the axis negated so the angle is measured from the
            // tendril's up direction.
            angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;

            rot = Quaternion.AngleAxis(angle, -Vector3.forward);

            tendrils[chosenTendril].transform.rotation = Quaternion.Slerp(tendrils[chosenTendril].transform.rotation, rot, rotationSpeed * Time.deltaTime);
        }

        // After TendrilReset sets chosenTendril to -1 this keeps easing the last attacking tendril
        // back to upright.
        if (previousTendril != chosenTendril) //Reset rotation of the previous tendril
        {
            tendrils[previousTendril].transform.rotation = Quaternion.Slerp(tendrils[previousTendril].transform.rotation, Quaternion.Euler(0, 0, 0), rotationSpeed * Time.deltaTime);
        }
    }

    //Detects player collision to activate tendril attack
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 8 && !activeTendril)
        {
            TendrilActivate();
        }
    }

    /// <summary>
    /// Lets a player who stays inside the trigger retrigger the attack once the previous one
    /// resets.
    /// </summary>
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.layer == 8 && !activeTendril)
        {
            TendrilActivate();
        }
    }

    IEnumerator WaitToAttack() //Waits a few before starting attack
    {
        yield return new WaitForSeconds(timeActive);

        TendrilAttack();
    }

    IEnumerator Attacking() //Waits some time in attacking state
    {
        yield return new WaitForSeconds(attackTime);

        TendrilReset();
    }

    IEnumerator Shoot() //Waits some time, then fires a projectile
    {
        yield return new WaitForSeconds(tendrilShootTime);

        tendrilProjectile = Instantiate(projectile, tendrils[chosenTendril].transform.GetChild(1).transform.position, Quaternion.identity);

        // Uses dir as last updated in Update, so the shot aims where the player was on that frame.
        dirTemp = dir;

        dirTemp.Normalize();

        tendrilProjectile.GetComponent<Rigidbody2D>().velocity = projectileSpeed * dirTemp;
    }

    void TendrilActivate()
    {
        activeTendril = true;

        // Random.Range with ints excludes the upper bound, giving 0..tendrilNum-1; the same
        // tendril may be picked twice.
        chosenTendril = Random.Range(0, tendrilNum);

        animators[chosenTendril].Play("Big_Tendril_Active");

        StartCoroutine(WaitToAttack());
    }

    void TendrilAttack()
    {
        animators[chosenTendril].Play("Big_Tendril_Attack");

        // Set only when the attack starts, so the previous tendril is not reset while the new one
        // is still in its warning phase.
        previousTendril = chosenTendril;

        StartCoroutine(Attacking());

        StartCoroutine(Shoot());
    }

    void TendrilReset()
    {
        activeTendril = false;

        chosenTendril = -1;
    }
}
