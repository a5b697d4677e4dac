using UnityEngine;

/// <summary>
/// Beam that slides horizontally away from the boss and removes itself after destroyTime.
/// </summary>
public class Wall_Beam_Behavior : MonoBehaviour
{
    //Editor Settings
    [SerializeField] private float speed;
    [SerializeField] private float destroyTime;

    //Editor References
    public Game_Flow gameFlow;

    //Program variables
    private Collider2D col;
    private Transform boss;
    private int direction;

    private void Start ()
    {
        col = GetComponent<Collider2D> ();
        // Needs an object tagged Boss in the scene, otherwise transform access throws.
        boss = GameObject.FindWithTag ("Boss").transform;

        //Determine whether to go right or left for lasers
        if (transform.position.x < boss.position.x) {
            direction = -1;
        } else {
            direction = 1;
        }
    }

    private void Update()
    {
        //Move beam and enable trigger
        transform.position += new Vector3(speed * direction * Time.deltaTime, 0, 0);
        col.enabled = true;

        //Destroy after a few seconds
        Destroy (gameObject, destroyTime);
    }
}
