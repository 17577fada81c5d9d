/*
 * Resolves type names from incoming JSON type attributes through a fixed name-to-type table,
 * giving registered types or, for unknown names, a no-op server event.
 */
using System;
using System.Collections.Generic;
using drataVio.core.serverEvent;
using Newtonsoft.Json;

namespace drataVio.core.actions {
  public class Binder : System.Runtime.Serialization.SerializationBinder {

    public static readonly Binder DEFAULT = new Binder(AbstractAction.DEFAULT_MAPPINGS);
    private readonly Dictionary<string, Type> _mappings;

    public Binder(Dictionary<string, Type> mappings) {
      this._mappings = mappings;
    }

    public override Type BindToType(string assemblyName, string typeName) {
      Type ret;
      // The assembly name is ignored, and lookup uses typeName alone.
      if (this._mappings.TryGetValue(typeName, out ret)) {
        return ret;
      }
      // An unknown name does not throw: the binder logs a warning and returns DummyServerEvent,
      // whose Fire does nothing.
      UnityEngine.Debug.LogWarning("Received unknown $type attribute = " + typeName + ", using DummyServerEvent");
      return typeof(DummyServerEvent);
    }

    private class DummyServerEvent : IServerEvent {
      public void Fire() { }
    }
  }
}
