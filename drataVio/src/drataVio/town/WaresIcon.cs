/*
 * Drives the floating wares icon above a town building and handles clicks on it. Awake looks up
 * the resource the building produces, and AdjustColor and AdjustRotation set the icon's look from
 * fill levels. A click on a money building shrinks the icon and runs a TransferWares action; any
 * other resource runs UnloadTransport. Both stop early when town storage is full, and afterwards
 * both animate the gained amount at the click position.
 */
using drataVio.core.actions;
using drataVio.models;
using prefabs;
using RSG;
using scene.audio;
using UnityEngine;
using Extensions = drataVio.core.Extensions;

namespace drataVio.town
{
  public class WaresIcon : MonoBehaviour
  {
    public string buildingType;

    public Mesh greenMesh;
    public Mesh redMesh;
    public MeshFilter rotator;
    public ParticleSystem haloGlow;
    public ParticleSystem particles;
    public AnimationCurve disappearCurve;
    public float disappearDuration = 0.3f;

    private static readonly Quaternion startRotation = Quaternion.Euler(-90f, 0f, 0f);
    private static readonly Color greenColor = new Color32(74, 255, 33, 255); // 4aff21
    private static readonly Color redColor = new Color32(255, 0, 0, 255); // ff0000
    public bool _isRotating = true;
    private string _resource;

    private void Awake()
    {
      _resource = Models.con.buildings[buildingType].resource;
    }

    private void Update()
    {
      if (!_isRotating) return;

      // Spins 100 degrees per second and bobs up to 0.05 units along local z.
      rotator.transform.Rotate(0f, 0f, Time.deltaTime * 100f);
      rotator.transform.localPosition = new Vector3(0f, 0f, Mathf.Sin(Time.time * 4.3f) * 0.05f);
    }


    /// <summary>
    /// green mesh means can produce more
    /// green halo means the outpost doesn't have enough wares
    /// </summary>
    public void AdjustColor(int resourceAmount, int resourceMax)
    {
      // Below the maximum both the mesh and the halo are green; at or above it both are red.
      rotator.mesh = resourceAmount < resourceMax ? greenMesh : redMesh;
      haloGlow.startColor = resourceAmount < resourceMax ? greenColor : redColor;
    }

    public void AdjustRotation(Town.Building building)
    {
      if (building.wares >= building.maxWares)
      {
        _isRotating = false;
        rotator.transform.rotation = startRotation;
        rotator.transform.localPosition = Vector3.zero;
      }
      else
      {
        _isRotating = true;
      }
    }

    private void PlayEffect()
    {
      var fx = Instantiate(particles, transform, false);
      // Moving the effect to the parent keeps it out of the icon's shrink animation; it is
      // destroyed after 1.5 seconds.
      fx.transform.SetParent(transform.parent);
      Destroy(fx.gameObject, 1.5f);
    }

    public void OnClick(Vector2 pos)
    {
      if (_resource == "money")
      {
        TransferWares(pos);
      }
      else
      {
        UnloadTransport(pos);
      }
    }

    private void TransferWares(Vector2 pos)
    {
      if (Models.town.IsStorageFull(_resource))
      {
        Town.ShowStorageFull(_resource);
        return;
      }

      PlayEffect();

      App.promiseTimer
        .WaitWhile(timeData =>
        {
          // Scales by the curve at elapsed time over duration, i.e. curve input 0 to 1 across 0.3
          // seconds by default; the wait ends once that time has passed.
          transform.localScale = Vector3.one * disappearCurve.Evaluate(timeData.elapsedTime / disappearDuration);
          return timeData.elapsedTime < disappearDuration;
        })
        .Then(() =>
        {
          // Read after the shrink and just before the action, so the animated amount is the change
          // between this point and the result callback.
          var old = Models.town.wares[_resource];
          new TransferWares(buildingType).Run(result =>
          {
            Sound.TRANSFER_WARES.Play();
            TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);
          });
        })
        .Done();
    }

    private void UnloadTransport(Vector2 pos)
    {
      if (Models.town.IsStorageFull(_resource))
      {
        Town.ShowStorageFull(_resource);
        return;
      }

      PlayEffect();
      var old = Models.town.wares[_resource];
      var load = Models.map.transports[_resource].amount;

      new UnloadTransport(_resource).Run(result =>
      {
        Sound.TRANSFER_WARES.Play();
        TransferWaresAni.Animate(_resource, Models.town.wares[_resource] - old, pos);

        // Cargo still on the transport means only part was unloaded; e.g. a load of 100 that
        // raised town wares by 60 and leaves 40 shows the storage message with 60 and 100.
        if (Models.map.transports[_resource].amount > 0)
        {
          OutpostSectionTransport.ShowStorageFullMessage(Models.town.wares[_resource] - old, load, _resource);
        }
      });
    }
  }
}
