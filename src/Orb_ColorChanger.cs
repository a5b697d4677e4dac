/*
 * Tints the sprite at start with color[Dynamic_Background.phase], so phase must index the array.
 */
using UnityEngine;

public class Orb_ColorChanger : MonoBehaviour {

	public SpriteRenderer renderer;
	public Color[] color = new Color[3];

	void Start () {
		renderer.color = color[Dynamic_Background.phase];
	}

	void Update () {
		
	}
}
