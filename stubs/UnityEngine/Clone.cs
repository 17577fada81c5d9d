// Stand-in for Unity's Object.Instantiate (Unity engine): clones a whole hierarchy with its components' serialized
// field values. References to objects inside the cloned hierarchy are re-pointed at the clones; arrays, lists and
// serializable class instances (UnityEvents too) are copied, not shared. Field rules are Unity's: for the game's
// classes, public or [SerializeField] fields that Unity can serialize (non-serialized fields keep the values the
// constructor gives them); for the stand-in's own engine classes, every field of a serializable kind (in Unity those
// are native engine data). Then the life cycle runs on the clone (Awake/OnEnable if active in a scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Clone
    {
        const int MaxDepth = 10;
        static readonly Assembly s_stubAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            Engine.s_suspend++;
            try
            {
                clone = CloneTree(srcGo, null, map);
                var pairs = new List<KeyValuePair<object, object>>(map);
                foreach (var pair in pairs)
                    if (pair.Key is ISerializationCallbackReceiver sr) Callback(() => sr.OnBeforeSerialize());
                foreach (var pair in pairs)
                    if (pair.Key is Component sc && !(sc is Transform))
                        CopyFields(sc, pair.Value, map, 0);
                foreach (var pair in pairs)
                    if (pair.Value is ISerializationCallbackReceiver dr) Callback(() => dr.OnAfterDeserialize());
                RegisterBehaviours(clone);

                clone.name = srcGo.name + "(Clone)";
                var src = srcGo.m_transform;
                var ct = clone.m_transform;
                if (parent != null)
                {
                    ct.m_parent = parent;
                    parent.m_children.Add(ct);
                    clone.m_scene = null;
                }
                else
                {
                    var scene = Engine.CreationScene();
                    clone.m_scene = scene;
                    scene?.roots.Add(ct);
                }
                if (pos.HasValue)
                {
                    ct.rotation = rot ?? Quaternion.identity;
                    ct.position = pos.Value;
                }
                else if (parent == null || worldStays)
                {
                    ct.rotation = src.rotation;
                    ct.position = src.position;
                }
            }
            finally
            {
                Engine.s_suspend--;
            }
            if (Engine.s_suspend == 0) Engine.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static void Callback(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true)
            {
                m_activeSelf = src.m_activeSelf,
                layer = src.layer,
                tag = src.tag,
                isStatic = src.isStatic,
                hideFlags = src.hideFlags
            };
            map[src] = go;
            foreach (var c in src.m_components)
            {
                if (c.m_destroyed) continue;
                var cc = Engine.CreateComponent(c.GetType(), go);
                go.m_components.Add(cc);
                map[c] = cc;
                if (c is Transform st)
                {
                    var ct = (Transform)cc;
                    go.m_transform = ct;
                    ct.m_localPosition = st.m_localPosition;
                    ct.m_localRotation = st.m_localRotation;
                    ct.m_localScale = st.m_localScale;
                    if (st is RectTransform sr) ((RectTransform)ct).CopyRect(sr);
                    ct.m_parent = parent;
                    parent?.m_children.Add(ct);
                }
                else if (c is Behaviour sb)
                {
                    ((Behaviour)cc).m_enabled = sb.m_enabled;
                }
            }
            foreach (var child in src.m_transform.m_children)
                if (!child.m_destroyed) CloneTree(child.m_gameObject, go.m_transform, map);
            return go;
        }

        static void RegisterBehaviours(GameObject go)
        {
            foreach (var c in go.m_components)
                if (c is MonoBehaviour mb) Engine.s_behaviours.Add(mb);
            foreach (var child in go.m_transform.m_children) RegisterBehaviours(child.m_gameObject);
        }

        static Object CloneAsset(Object original)
        {
            var type = original.GetType();
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
            var ctor = type.GetConstructor(Engine.AllInstance, null, Type.EmptyTypes, null);
            ctor?.Invoke(copy, null);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // ---------- field copying ----------
        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(object);

        // the stand-in's own engine classes (not UnityEvents, which follow Unity's rules)
        static bool IsNative(Type declaring) =>
            declaring.Assembly == s_stubAssembly && declaring.Namespace != null &&
            declaring.Namespace.StartsWith("UnityEngine") && !declaring.Namespace.StartsWith("UnityEngine.Events");

        internal static bool IsNativeField(FieldInfo f) => IsNative(f.DeclaringType);

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsNative(f.DeclaringType)) return IsSerializableType(f.FieldType, true);
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, false);
        }

        internal static bool IsSerializableType(Type t, bool native)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(object)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), native);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = t.GetGenericArguments()[0];
                return !e.IsArray && IsSerializableType(e, native);
            }
            // Any non-generic struct passes here, with or without [Serializable], while Unity
            // serializes a custom struct only when it carries that attribute.
            if (t.IsValueType) return !t.IsGenericType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsAbstract || t.IsInterface) return false;
            if (t.IsDefined(typeof(SerializableAttribute), false)) return !typeof(IDictionary).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
            return t.Assembly == s_stubAssembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Engine.AllInstance | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth + 1));
        }

        static object CloneValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                // Unity's serializer never leaves these null
                if (declared == typeof(string)) return "";
                if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
                if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(declared);
                // A null field of a serializable class type stays null in the clone, while Unity's
                // serializer would give it a new default instance.
                return null;
            }
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, depth), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var e in (IList)v) list.Add(CloneValue(e, et, map, depth));
                return list;
            }
            if (t.IsValueType)
            {
                if (IsEngineValue(t)) return v;
                var box = RuntimeHelpers.GetUninitializedObject(t);
                CopyAllOrSerialized(v, box, map, depth);
                return box;
            }
            if (depth > MaxDepth) return null;
            // Reuses the copy already made of this instance, so two fields sharing one object
            // still share one copy and cycles end; Unity serializes plain classes inline, so its
            // clone would hold separate copies.
            if (map.TryGetValue(v, out var done)) return done;
            object inst;
            var ctor = t.GetConstructor(Engine.AllInstance, null, Type.EmptyTypes, null);
            inst = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
            map[v] = inst;
            CopyAllOrSerialized(v, inst, map, depth);
            return inst;
        }

        static bool IsEngineValue(Type t) => t.Assembly == s_stubAssembly && t.Namespace == "UnityEngine";

        static void CopyAllOrSerialized(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Engine.AllInstance | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f))
                        f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth + 1));
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var target = part.Target;
                Delegate nd = part;
                if (target != null && map.TryGetValue(target, out var mt))
                {
                    try { nd = Delegate.CreateDelegate(part.GetType(), mt, part.Method); } catch { nd = part; }
                }
                result = Delegate.Combine(result, nd);
            }
            return result;
        }
    }
}
