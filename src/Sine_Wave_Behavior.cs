/*
 * Moves at moveSpeed along one axis while swaying across it by a sine of the time since spawn.
 * ChooseDirection sets the axis and sign: 1 down, 2 left, 3 up, anything else right, including the
 * default 0 before any call.
 */
using UnityEngine;

public class Sine_Wave_Behavior : MonoBehaviour {
  
	[SerializeField]	private float moveSpeed;
	[SerializeField]	private float moveFrequency;
	[SerializeField]	private float moveMagnitude;
	private float spawnTime;
	private int direction;
    // Use this for initialization
    void Start () {
	spawnTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
        if (direction == 1)
		{
			// The sideways speed is −sin(t·moveFrequency)·moveMagnitude, which is 0 at spawn, so
			// the sway starts smoothly from the spawn line.
			transform.Translate(-Mathf.Sin((Time.time-spawnTime)*moveFrequency) * moveMagnitude * Time.deltaTime, -moveSpeed*Time.deltaTime,0);
		}
		else if (direction == 2)
		{
			transform.Translate(-moveSpeed*Time.deltaTime, -Mathf.Sin((Time.time-spawnTime)*moveFrequency) * moveMagnitude * Time.deltaTime,0);
		}
		else if (direction == 3)
		{
			transform.Translate(-Mathf.Sin((Time.time-spawnTime)*moveFrequency) * moveMagnitude * Time.deltaTime, moveSpeed*Time.deltaTime,0);
		}
		else
		{
			transform.Translate(moveSpeed*Time.deltaTime, -Mathf.Sin((Time.time-spawnTime)*moveFrequency) * moveMagnitude * Time.deltaTime,0);
		}
	}

	public void ChooseDirection(int dir)
	{
		direction = dir;
	}
}
