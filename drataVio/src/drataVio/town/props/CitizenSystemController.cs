/*
 * Spawns citizens and owns the promise timer that drives all their movement. Start places up to
 * startingCitizenCount citizens on distinct random spawn points. SpawnNext then waits a random
 * interval, spawns one citizen if the container holds fewer than maxCitizens, and re-arms itself.
 */
using RSG;
using RSG.Promises;
using UnityEngine;
using UnityEngine.AI;

namespace drataVio.town.props
{
  public class CitizenSystemController : MonoBehaviour
  {
    public IPromiseTimer promiseTimer = new PromiseTimer();
    public Transform citizenContainer;
    public CitizenController citizenPrefab;
    public int startingCitizenCount;
    public int maxCitizens;
    public int minSpawnTime;
    public int maxSpawnTime;
    public CitizenWayPoint[] spawnPoints;
    private float _lastSpawn;
    private int _nextSpawn;

    private void Start()
    {
      var spawnPointsList = new System.Collections.Generic.List<CitizenWayPoint>(spawnPoints);
      // Each used point is removed, so at most spawnPoints.Length starting citizens appear.
      for (var i = 0; i < startingCitizenCount && spawnPointsList.Count > 0; i++)
      {
        var index = Random.Range(0, spawnPointsList.Count);
        SpawnCitizen(spawnPointsList[index]);
        spawnPointsList.RemoveAt(index);
      }

      SpawnNext();
    }

    private void Update()
    {
      promiseTimer.Update(Time.deltaTime);
      _lastSpawn += Time.deltaTime;
    }

    private IPromise SpawnNext()
    {
      // The int overload of Random.Range excludes the top bound, hence the +1; min 3 and max 5
      // give 3, 4 or 5 seconds.
      _nextSpawn = Random.Range(minSpawnTime, maxSpawnTime + 1);

      return promiseTimer.WaitUntil(timeData =>
      {
        if (_lastSpawn > _nextSpawn)
        {
          if (citizenContainer.childCount < maxCitizens)
          {
            SpawnCitizen(spawnPoints[Random.Range(0, spawnPoints.Length)]);
            // Reset only after a spawn, so while the container is at the cap the elapsed time
            // keeps growing across re-armed waits.
            _lastSpawn = 0f;
          }

          SpawnNext();
          return true;
        }

        return false;
      });
    }

    private void SpawnCitizen(CitizenWayPoint wp)
    {
      Instantiate(citizenPrefab, citizenContainer).Init(this, wp);
    }
  }
}
