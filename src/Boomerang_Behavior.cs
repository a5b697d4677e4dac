/*
 * Moves along its local right axis at a speed that acceleration changes every frame, so a negative
 * acceleration turns it back, and it is destroyed after destroyTime.
 */
using UnityEngine;

public class Boomerang_Behavior : MonoBehaviour
{
    [SerializeField]
    private float velocity, acceleration, destroyTime;

    private Vector3 direction;

    void Start()
    {
        Destroy(gameObject, destroyTime);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(velocity * Vector3.right * Time.deltaTime);
        velocity += acceleration * Time.deltaTime;
    }
}
