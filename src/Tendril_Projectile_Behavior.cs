/*
 * Removes the projectile after destroyTime seconds; on first touching layer 12 it stops, plays its
 * end animation and is removed 0.5 s later, with isDying blocking repeat hits.
 */
using UnityEngine;

public class Tendril_Projectile_Behavior : MonoBehaviour
{
    private bool isDying;

    [SerializeField] private float destroyTime;
    
    public Animator animator;

    public Rigidbody2D rigidbody2d;

    void Start()
    {
        isDying = false;

        Destroy(gameObject, destroyTime);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 12 && !isDying)
        {
            rigidbody2d.velocity = Vector2.zero;

            isDying = true;

            animator.Play("TendrilProjectileEnd");

            Destroy(gameObject, 0.5f);
        }
    }
}
