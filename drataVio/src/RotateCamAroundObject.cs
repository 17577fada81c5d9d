/*
 * After turning once in Start to face the target, orbits it every frame at speed degrees per
 * second: around world up for LEFT and world down for RIGHT.
 */
using UnityEngine;

public class RotateCamAroundObject : MonoBehaviour {
    public enum RotationDirection {
        LEFT = 0,
        RIGHT = 1
    }

	public GameObject target;
    public float speed;
    public RotationDirection direction;

    private Vector3 _pivot;
    private Vector3 _direction;
    
    private void Start() {
        _pivot = target.transform.position;

        _direction = direction == RotationDirection.LEFT ? Vector3.up : Vector3.down;
        
        transform.LookAt(_pivot);
    }
    
	private void Update () {
        transform.RotateAround(target.transform.position, _direction, speed * Time.deltaTime);
	}
}
