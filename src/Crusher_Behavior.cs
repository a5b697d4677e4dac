using UnityEngine;

// This script controls the crusher behavior
public class Crusher_Behavior : MonoBehaviour
{
    // Serialized variables
    [SerializeField]
    private float crusherActivateTime;
    [SerializeField]
    private float destroyTime;

    // Private variables
    private AudioSource audioSource;
    private Animator animator;
    private bool animationPlayed;
    
    // MonoBehaviours
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        animator = GetComponent<Animator>();

        animationPlayed = false;

        // The object is removed on a fixed timer no matter when the crush plays, so destroyTime
        // should be longer than crusherActivateTime plus the clip length.
        Destroy(gameObject, destroyTime);
    }

    void Update()
    {
        // Crusher waits a few seconds before it lands down
        crusherActivateTime -= Time.deltaTime;

        // The flag makes the crush clip start only once, even though the timer keeps going below
        // zero.
        if (crusherActivateTime < 0 && !animationPlayed)
        {
            animator.Play("Crusher_Crush");
            animationPlayed = true;
        }
    }
}
