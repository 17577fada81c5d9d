// Stand-in only (no Unity counterpart): builds objects "as the editor saved them" for the host, and holds the
// builders of the scenes that SceneManager.LoadSceneAsync loads. Each serialized reference field (public or
// [SerializeField]) of a built component gets an object of its own: GameObject -> a child named after the field;
// Transform/RectTransform -> that child's transform; a non-abstract Component type -> a child with that component,
// itself filled (depth guard, and never a type already being built on the path); a field whose name contains
// "prefab" -> a prefab (an object of no scene, one shared per type) instead of a child; other assets (Sprite, Material, ...) -> a blank
// instance; arrays and lists -> empty; strings -> ""; serializable classes -> an instance, filled. Abstract types and
// interfaces stay null. The hierarchy is built first, then activated (Awake/OnEnable), prefabs never.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SceneData
    {
        const int MaxDepth = 6;
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        // prefab fields point at shared prefab assets, as in a project: one prefab per component type (or per field
        // name for GameObject fields)
        static readonly Dictionary<object, Object> s_prefabs = new Dictionary<object, Object>();

        /// <summary>Registers the builder of a scene: objects created while it runs (without a parent) become the
        /// scene's root objects, in creation order; they stay as built (an inactive root stays inactive).</summary>
        public static void RegisterScene(string name, Action build) => s_builders[name] = build;

        // types that stand once in a scene (controllers): a field of such a type points at the one instance
        static readonly Dictionary<Type, Component> s_shared = new Dictionary<Type, Component>();

        /// <summary>Makes each of these types stand once in the scenes built from now on: the first object built
        /// with it is the one every later field of that type points at; a prefab's field of such a type stays null.</summary>
        public static void Share(params Type[] types)
        {
            foreach (var t in types) s_shared[t] = null;
        }

        internal static bool TryGetBuilder(string name, out Action build) => s_builders.TryGetValue(name, out build);

        // built scene components with ISerializationCallbackReceiver: OnAfterDeserialize runs when the build (batch) ends,
        // before Awake, so values the host sets inside SceneData.Batch are seen; a prefab's clones get it from Instantiate
        static readonly List<ISerializationCallbackReceiver> s_deserialize = new List<ISerializationCallbackReceiver>();

        internal static void FlushDeserialize()
        {
            var list = s_deserialize.ToArray();
            s_deserialize.Clear();
            foreach (var r in list)
            {
                try { r.OnAfterDeserialize(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset()
        {
            s_deserialize.Clear();
            s_builders.Clear();
            s_prefabs.Clear();
            s_shared.Clear();
        }

        static Object SharedPrefab(object key, Func<Object> make)
        {
            if (s_prefabs.TryGetValue(key, out var p) && p != null) return p;
            Engine.s_prefabDepth++;
            try { p = make(); }
            finally
            {
                Engine.s_prefabDepth--;
                if (Engine.s_suspend == 0) FlushDeserialize();
            }
            s_prefabs[key] = p;
            return p;
        }

        /// <summary>Builds a scene object with component T (named after T unless a name is given), fields filled,
        /// then runs Awake/OnEnable on it if it is active in the scene (after the whole batch when called inside one).</summary>
        public static T Build<T>(Transform parent = null, string name = null, bool active = true) where T : Component
            => (T)Build(typeof(T), parent, name, active);

        public static Component Build(Type type, Transform parent = null, string name = null, bool active = true)
        {
            Component result = null;
            Engine.Batch(() => result = Make(type, parent, name ?? type.Name, active, 0, new List<Type>()));
            return result;
        }

        /// <summary>Builds a prefab: an object of no scene, fields filled, never awakened; use it with Instantiate.</summary>
        public static T BuildPrefab<T>(string name = null) where T : Component => (T)BuildPrefab(typeof(T), name);

        public static Component BuildPrefab(Type type, string name = null)
        {
            Engine.s_prefabDepth++;
            try { return Make(type, null, name ?? type.Name, true, 0, new List<Type>()); }
            finally
            {
                Engine.s_prefabDepth--;
                if (Engine.s_suspend == 0) FlushDeserialize();
            }
        }

        /// <summary>An empty prefab GameObject (no scene).</summary>
        public static GameObject BuildPrefabObject(string name)
        {
            Engine.s_prefabDepth++;
            try { return NewObject(name, null); }
            finally { Engine.s_prefabDepth--; }
        }

        /// <summary>Runs build with the life cycle held back, then activates what it built (Awake/OnEnable in
        /// hierarchy order) - for wiring several objects together before any of them wakes up.</summary>
        public static void Batch(Action build) => Engine.Batch(build);

        /// <summary>Fills the serialized fields of an existing component (no life cycle).</summary>
        public static void Fill(Component component) => Engine.Batch(() => FillFields(component, component, 0, new List<Type> { component.GetType() }));

        // ---------- building ----------
        static GameObject NewObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            Engine.EnsureRectTransform(go);
            if (parent != null) go.m_transform.SetParent(parent, false);
            return go;
        }

        static Component Make(Type type, Transform parent, string name, bool active, int depth, List<Type> path)
        {
            var go = NewObject(name, parent);
            if (!active) go.m_activeSelf = false;
            var c = go.AddComponent(type);
            if (c == null) return null;
            if (Engine.s_prefabDepth == 0 && s_shared.TryGetValue(type, out var sh) && sh == null) s_shared[type] = c;
            path.Add(type);
            FillFields(c, c, depth, path);
            path.RemoveAt(path.Count - 1);
            if (c is ISerializationCallbackReceiver r && Engine.s_prefabDepth == 0) s_deserialize.Add(r);   // prefabs: on Instantiate
            return c;
        }

        static void FillFields(object target, Component owner, int depth, List<Type> path)
        {
            foreach (var f in Clone.SerializedFields(target.GetType()))
            {
                if (Clone.IsNativeField(f) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;   // engine state
                var cur = f.GetValue(target);
                if (cur is Object o ? !ReferenceEquals(o, null) : cur != null) continue;
                var v = Value(f.FieldType, f.Name, owner, depth, path);
                if (v != null) f.SetValue(target, v);
            }
        }

        static bool IsPrefabName(string name) => name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;

        static object Value(Type t, string fieldName, Component owner, int depth, List<Type> path)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsValueType || t.IsAbstract || t.IsInterface) return null;
            if (t == typeof(GameObject))
                return IsPrefabName(fieldName) ? SharedPrefab(fieldName, () => NewObject(fieldName, null)) : NewObject(fieldName, owner.transform);
            if (t == typeof(Transform) || t == typeof(RectTransform))
                return NewObject(fieldName, owner.transform).m_transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (s_shared.TryGetValue(t, out var shared) && (shared != null || Engine.s_prefabDepth > 0))
                    return Engine.s_prefabDepth == 0 ? shared : null;
                if (depth + 1 > MaxDepth || path.Contains(t)) return null;
                if (IsPrefabName(fieldName))
                    return SharedPrefab(t, () => Make(t, null, t.Name, true, depth + 1, path));
                return Make(t, owner.transform, fieldName, true, depth + 1, path);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object asset = null;
                if (typeof(ScriptableObject).IsAssignableFrom(t)) asset = ScriptableObject.CreateInstance(t);
                else
                {
                    var ctor = t.GetConstructor(Type.EmptyTypes);
                    if (ctor != null)
                    {
                        try { asset = (Object)ctor.Invoke(null); } catch { asset = null; }
                    }
                }
                if (asset != null)
                {
                    asset.name = fieldName;
                    if (asset is ScriptableObject && depth + 1 <= MaxDepth && !path.Contains(t))
                    {
                        path.Add(t);
                        FillFields(asset, owner, depth + 1, path);
                        path.RemoveAt(path.Count - 1);
                    }
                }
                return asset;
            }
            // a serializable class: an instance, its fields filled
            if (depth + 1 > MaxDepth || path.Contains(t)) return null;
            var c = t.GetConstructor(Engine.AllInstance, null, Type.EmptyTypes, null);
            if (c == null) return null;
            object inst;
            try { inst = c.Invoke(null); } catch { return null; }
            path.Add(t);
            FillFields(inst, owner, depth + 1, path);
            path.RemoveAt(path.Count - 1);
            return inst;
        }
    }
}
