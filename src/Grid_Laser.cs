using UnityEngine;

// This script destroys the grid laser power that is deployed after a few seconds
public class Grid_Laser : MonoBehaviour
{
    // Serialized variables
    [SerializeField]
    private float destroyTime;

    // MonoBehaviours
    void Start()
    {
        // This object is removed on a fixed timer that does not depend on its child lasers'
        // states.
        Destroy(gameObject, destroyTime);
    }
}
