/*
 * Keeps one current model object per type and tells listeners when it changes; since the statics
 * sit on ChangeEventSource<T>, each T gets its own instance and event. MaybeUpdate stores newer
 * objects and flags them updated, FireIfUpdated then raises Changed once per stored object, and
 * MaybeFire raises it regardless. A version of -1 means not loaded and blocks storing and firing,
 * and makes CanFire return none.
 */
using System;
using UnityEngine;

namespace drataVio.models
{
  public class ChangedArgs<T> : EventArgs where T : ChangeEventSource<T>
  {
    private readonly T _old;
    private readonly T _now;

    public ChangedArgs(T old, T now)
    {
      _old = old;
      _now = now;
    }

    public T Old => _old;

    public T Now => _now;
  }

  public abstract class ChangeEventSource<T> where T : ChangeEventSource<T>
  {
    public delegate void ChangeHandlerSimple();

    public static T instance { get; protected set; }
    private static event ChangeHandlerSimple _changed;

    private bool updated;

    public int version = -1;

    public abstract Models.Types type { get; }

    public static event ChangeHandlerSimple Changed
    {
      // A subscriber added after data has loaded is called at once, so it can fill its view
      // without waiting for the next change.
      add
      {
        _changed += value;
        if (instance != null && instance.version != -1) value();
      }
      remove => _changed -= value;
    }

    public static Models.Types CanFire()
    {
      return instance == null || instance.version == -1 ? Models.Types.none : instance.type;
    }

    /// <summary>
    /// Model object that updated the instance is primary, e.g. user, all, town, map ..
    /// </summary>
    public static void MaybeUpdate(T now)
    {
      // Equal or higher versions replace the instance and version 0 always does: with 5 stored, 4
      // is dropped while 5, 6 or 0 are taken. The assert rejects an object that was stored but not
      // yet fired.
      if (now == null || now.version == -1) return;
      Debug.Assert(!now.updated);

      if (instance == null)
      {
        instance = now;
        instance.updated = true;
      }
      else if (now.version >= instance.version || now.version == 0)
      {
        instance = now;
        instance.updated = true;
      }
    }

    public static Models.Types FireIfUpdated()
    {
      if (instance == null || instance.version == -1 || !instance.updated) return Models.Types.none;

      instance.updated = false;
      _changed?.Invoke();

      return instance.type;
    }

    public static Models.Types MaybeFire()
    {
      if (instance == null || instance.version == -1) return Models.Types.none;

      _changed?.Invoke();

      return instance.type;
    }
  }
}
