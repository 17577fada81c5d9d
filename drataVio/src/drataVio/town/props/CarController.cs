/*
 * Moves a spawned car straight back at a random speed until its lifetime ends.
 */
using UnityEngine;

namespace drataVio.town.props
{
  public class CarController : MonoBehaviour
  {
    public float minSpeed;
    public float maxSpeed;

    private Vector3 _motion;
    private float _endOfLife;

    private void Start()
    {
      var speed = Random.Range(minSpeed, maxSpeed);
      _motion = Vector3.back * speed;
      // Lifetime scales inversely with speed, so every car covers maxSpeed × 10 units; e.g. max 4
      // and speed 2 give 20 seconds and 40 units.
      _endOfLife = Time.fixedTime + maxSpeed / speed * 10f; // 10 seconds to travel the path at max speed
    }

    private void Update()
    {
      if (Time.fixedTime >= _endOfLife)
      {
        Destroy(gameObject);
      }
      else
      {
        transform.Translate(_motion * Time.deltaTime);
      }
    }
  }
}
