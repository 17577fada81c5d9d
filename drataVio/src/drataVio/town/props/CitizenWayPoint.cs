/*
 * Picks where a citizen walks next from a waypoint's list of successors.
 */
using System;
using UnityEngine;

namespace drataVio.town.props
{
  public class CitizenWayPoint : MonoBehaviour
  {
    public CitizenWayPoint[] nextWayPoints;

    public CitizenWayPoint GetNextWayPoint(CitizenWayPoint previousWayPoint = null)
    {
      if (nextWayPoints.Length == 0) return null;
      if (nextWayPoints.Length == 1) return nextWayPoints[0];

      // With two or more choices, the waypoint the citizen just came from is excluded; e.g. from
      // [A, B] with previous A it always returns B. An empty list returns null.
      var index = previousWayPoint == null ? -1 : Array.IndexOf(nextWayPoints, previousWayPoint);
      int rnd;

      // make sure to return another waypoint
      do
      {
        rnd = UnityEngine.Random.Range(0, nextWayPoints.Length);
      } while (rnd == index);

      return nextWayPoints[rnd];
    }
  }
}
