using UnityEngine;

// This script controls the embedded sword of the boss
public class Embed_Behavior : MonoBehaviour
{
    // Public variables
    public Collider2D damageSword;
    public Collider2D sword;
    public Collider2D handle;
    public GameObject go;

    // MonoBehaviours
    void OnTriggerEnter2D(Collider2D col)
    {
        // Layers 12 and 13 are treated alike here and in Falling_Behavior. When the sword touches
        // either one, it turns from a damage hitbox into solid sword and handle colliders.
        if (col.gameObject.layer == 12 || col.gameObject.layer == 13)
        {
            damageSword.enabled = false;
            sword.enabled = true;
            handle.enabled = true;
            go.SendMessage("SetEmbedState");
        }
    }
}
