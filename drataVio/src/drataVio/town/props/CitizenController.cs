/*
 * Walks one citizen along a chain of waypoints using a NavMeshAgent and promises driven by the
 * owning system's timer. Init places the agent and starts the first leg. Each leg sets the
 * destination, waits for the path, then waits until the citizen is within stopping distance before
 * NextAction starts the next leg. A dead end rejects the chain, and NextAction's Catch destroys
 * the citizen.
 */
using drataVio.core;
using RSG;
using UnityEngine;
using UnityEngine.AI;

namespace drataVio.town.props
{
  public class CitizenController : MonoBehaviour
  {
    public NavMeshAgent navMeshAgent;
    public Animator animator;
    public CharacterGenerator charGen;

    private static readonly int ANIMATOR_SPEED = Animator.StringToHash("speed");

    private CitizenSystemController _controller;
    private CitizenWayPoint _previousWayPoint;
    private CitizenWayPoint _currentWayPoint;

    private static int priority = 1;

    public void Init(CitizenSystemController controller, CitizenWayPoint spawnPoint)
    {
      _controller = controller;
      _currentWayPoint = spawnPoint;
      _previousWayPoint = null;

      // Shared across all citizens: it counts 2, 3 and so on up to 99, then wraps to 0, and each
      // new agent takes the next value as its avoidance priority and name.
      priority = (priority + 1) % 100; // no more than 100 individual agents at once
      name = "citizen " + priority;

      navMeshAgent.Warp(spawnPoint.transform.position);
      navMeshAgent.avoidancePriority = priority;

      charGen.Generate();

      WalkToNextWayPoint().Then(NextAction);
    }

    private IPromise NextAction()
    {
      return WalkToNextWayPoint()
        .Then(NextAction)
        .Catch(a => Destroy(gameObject));
    }

    private IPromise WalkToNextWayPoint()
    {
      var nextWayPoint = _currentWayPoint.GetNextWayPoint(_previousWayPoint);
      if (nextWayPoint == null)
      {
        return Promise.Rejected(null);
      }

      _previousWayPoint = _currentWayPoint;
      _currentWayPoint = nextWayPoint;

      navMeshAgent.SetDestination(nextWayPoint.transform.position);

      // Both waits advance only when CitizenSystemController ticks its promiseTimer; the animation
      // speed is randomized between 0.9 and 1.1 once a path exists.
      return _controller.promiseTimer.WaitUntil(a => !navMeshAgent.pathPending)
        .Then(() => animator.SetFloat(ANIMATOR_SPEED, Random.Range(0.9f, 1.1f)))
        .Then(_controller.promiseTimer.WaitUntilFunc(a =>
        {
          if (Vector3.Distance(transform.position, _currentWayPoint.transform.position) <= navMeshAgent.stoppingDistance)
          {
            // Done
            return true;
          }

          // The agent should push through the goal, resulting in singular agents not arriving.
          // Let's recalculate the path if the agent doesn't have one.
          if (!navMeshAgent.hasPath && !navMeshAgent.pathPending)
          {
            navMeshAgent.SetDestination(_currentWayPoint.transform.position);
          }

          return false;
        }));
    }
  }
}
