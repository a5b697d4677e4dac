/*
 * Short-lived fragment, removed after destroyTime or on touching layer 12 or 13.
 */
using UnityEngine;

public class Small_Radial_Explosion_Behavior : MonoBehaviour {
  
	[SerializeField]	private float destroyTime;
    // Use this for initialization
    void Start () {
	Destroy(gameObject,destroyTime);
	}
	
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.layer == 12 || col.gameObject.layer == 13)
		{
			Destroy(gameObject);
		}
	}

}
