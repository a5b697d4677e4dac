/*
 * Tints and drifts a set of background layers. Awake caches each layer's SpriteRenderer and resets
 * the static phase. SetColor and ChangeColor choose a target color from validColor and mirror its
 * index into phase. Update eases every layer toward the camera position and toward that color each
 * frame.
 */
using UnityEngine;

// This script controls the background behavior
public class Dynamic_Background : MonoBehaviour
{
    // Public variables
    public Color[] validColor = new Color[6];
    public float multiplier;
    public float[] speed = new float[5];
    public Transform[] bg = new Transform[5];
    public bool RandomizeColor;
    public static int phase = 0;

    // Private variables
    private Color dynamicColor;
    private int colorCounter;
    public Game_Flow game_Flow;

    /// <summary>
    /// Fixed at ten slots, so bg may hold at most ten layers for Awake to fill this array.
    /// </summary>
    private SpriteRenderer[] bgSpriteRenderer = new SpriteRenderer[10];

    // MonoBehaviours
    void Awake()
    {
        phase = 0;
        dynamicColor = validColor[0];
        for (int i = 0; i < bg.Length; i++)
        {
            bgSpriteRenderer[i] = bg[i].GetComponent<SpriteRenderer>();
        }
    }

    // Public methods
    public void SetColor(int i)
    {
        colorCounter = i;
        phase = colorCounter;
        dynamicColor = validColor[colorCounter];
    }

    public void ChangeColor()
    {
        colorCounter++;
        var maxColor = 3;
        if (game_Flow.endlessMode)
        {
            maxColor = 6;
        }
        // Outside endless mode the index cycles 0, 1, 2. In endless mode it runs up to 5, so after
        // SetColor(3) it goes 4, 5, then back to 0.
        if (colorCounter == maxColor)
        {
            colorCounter = 0;
        }

        phase = colorCounter;
        dynamicColor = validColor[colorCounter];
    }

    void Update()
    {
        for (int i = 0; i < bg.Length; i++)
        {
            // Background moves depending on the camera's position to create a parallax effect
            bg[i].transform.position = Vector3.Lerp(bg[i].transform.position, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, bg[i].transform.position.z), Time.deltaTime * speed[i] * multiplier);
            
            // Background color changes based off which "phase" it currently belongs to
            if (dynamicColor != bgSpriteRenderer[i].color)
            {
                // PingPong keeps the blend factor between 0 and 0.1, so each frame moves the color
                // at most a tenth of the way toward the target.
                bgSpriteRenderer[i].color = Color.Lerp(bgSpriteRenderer[i].color, dynamicColor, Mathf.PingPong(Time.time, 0.1f));
            }
        }
    }
}
