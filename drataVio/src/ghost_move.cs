/*
 * Drifts forward 0.3 units per second in local space and is destroyed after 75 seconds.
 */
using UnityEngine;

public class ghost_move : MonoBehaviour {
	
	private float ghostSpeed = 0.3f;
	private float destroyDelay = 75f;
	
	void Start()
	{
		Destroy(gameObject, destroyDelay);
	}
	
	void Update ()
	{
		transform.Translate(Vector3.forward * ghostSpeed*Time.deltaTime);
	
	}
}
