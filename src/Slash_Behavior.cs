using UnityEngine;

public class Slash_Behavior : MonoBehaviour {
  
	[SerializeField]	private float destroyTime;
    // Use this for initialization
    void Start () {
	// The slash effect removes itself after destroyTime seconds.
	Destroy(gameObject,destroyTime);
	}
}
