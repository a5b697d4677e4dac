using UnityEngine;

// This script makes the camera move to match the player/boss's movement
public class Camera_Movement : MonoBehaviour
{
    // Public variables
    public GameObject bossObj;
    public GameObject player;
    public Game_Flow game_Flow;

    // Serialized variables
    [SerializeField]
    private float xPosChangeMultiplier;
    [SerializeField]
    private float yPosChangeMultiplier;
    [SerializeField]
    private float lerpSpeed;

    // Private variables
    private float xPos;
    private float yPos;

    // MonoBehaviours
    void Update()
    {
        // Try moving the camera after the game has started
        if (game_Flow.gameStarted || Tutorial.tutorial)
        {
            // The camera reacts to the boss and the player's position
            if (player.activeSelf)
            {
                // The player counts 1.5 times as much as the boss, and the sum is halved. Boss
                // (0,0) and player (4,2) give a middle of (3,1.5).
                Vector3 middle = (bossObj.transform.position + (player.transform.position * 1.5f)) / 2;
                xPos = middle.x * xPosChangeMultiplier;
                yPos = middle.y * yPosChangeMultiplier;
                
                // The lerp factor depends on the frame time, so a large lerpSpeed or a long frame
                // can reach 1 or more and the camera snaps to the target.
                transform.position = Vector3.Lerp(transform.position, new Vector3(xPos, yPos, transform.position.z), lerpSpeed * Time.deltaTime);
            }
        }
    }
}
