// Stand-in for the Unity engine's native core (Unity engine): scenes and their root objects, the MonoBehaviour life
// cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, found by reflection and cached per type),
// AddComponent, delayed Destroy, SendMessage and object search. Internal to the stand-in; EngineLoop drives it.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class SceneImpl
    {
        static int s_nextHandle;
        internal readonly int handle = ++s_nextHandle;
        internal string name;
        internal string path;
        internal int buildIndex = -1;
        internal bool isLoaded;
        internal readonly List<Transform> roots = new List<Transform>();

        internal SceneImpl(string name)
        {
            this.name = name;
            // This stub builds the path from the name under one fixed folder. In Unity it is the
            // scene asset's actual location in the project.
            path = "Assets/Scenes/" + name + ".unity";
        }
    }

    internal sealed class BehaviourInfo
    {
        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy,
            OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnRectTransformDimensionsChange;
    }

    internal static class Engine
    {
        internal static readonly List<SceneImpl> s_scenes = new List<SceneImpl>();
        internal static SceneImpl s_activeScene;
        internal static SceneImpl s_dontDestroyScene;
        internal static SceneImpl s_buildScene;           // while a scene builder runs, new objects go here
        internal static int s_suspend;                    // > 0: Awake/OnEnable held back (building)
        internal static int s_prefabDepth;                // > 0: new objects belong to no scene (prefabs)
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> s_pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<Type, BehaviourInfo> s_infos = new Dictionary<Type, BehaviourInfo>();
        internal const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void Reset()
        {
            s_scenes.Clear();
            s_activeScene = null;
            s_dontDestroyScene = null;
            s_buildScene = null;
            s_suspend = 0;
            s_prefabDepth = 0;
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
        }

        // reference identity (Unity's Equals makes all destroyed objects equal)
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
                if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        internal static bool RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0) list.RemoveAt(i);
            return i >= 0;
        }

        // ---------- scenes ----------
        internal static SceneImpl ActiveScene
        {
            get
            {
                if (s_activeScene == null)
                {
                    // The first time an active scene is needed, this stub makes one named Boot
                    // with build index 0. Unity instead starts with the scene it was launched with
                    // already loaded.
                    s_activeScene = new SceneImpl("Boot") { isLoaded = true, buildIndex = 0 };
                    s_scenes.Add(s_activeScene);
                }
                return s_activeScene;
            }
        }

        internal static SceneImpl CreationScene()
        {
            if (s_prefabDepth > 0) return null;
            return s_buildScene ?? ActiveScene;
        }

        internal static void OnGameObjectCreated(GameObject go)
        {
            var s = CreationScene();
            go.m_scene = s;
            s?.roots.Add(go.m_transform);
        }

        internal static SceneImpl SceneOf(GameObject go)
        {
            if (go == null) return null;
            var t = go.m_transform;
            if (t == null) return go.m_scene;
            while (t.m_parent != null) t = t.m_parent;
            return t.m_gameObject.m_scene;
        }

        internal static List<Transform> RootList(GameObject go) => go.m_transform.m_parent == null ? SceneOf(go)?.roots : null;

        internal static bool IsLive(GameObject go) => !go.m_destroyed && go.activeInHierarchy && SceneOf(go) != null;

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_gameObject;
            if (go == null || go.m_destroyed) return;
            if (go.m_transform.m_parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            var from = SceneOf(go);
            if (from == null) return;
            if (s_dontDestroyScene == null)
            {
                s_dontDestroyScene = new SceneImpl("DontDestroyOnLoad") { isLoaded = true };
                s_scenes.Add(s_dontDestroyScene);
            }
            if (from == s_dontDestroyScene) return;
            RemoveRef(from.roots, go.m_transform);
            s_dontDestroyScene.roots.Add(go.m_transform);
            go.m_scene = s_dontDestroyScene;
        }

        internal static void MoveToScene(GameObject go, SceneImpl scene)
        {
            if (go.m_transform.m_parent != null || scene == null) return;
            var from = SceneOf(go);
            if (from != null) RemoveRef(from.roots, go.m_transform);
            scene.roots.Add(go.m_transform);
            go.m_scene = scene;
        }

        // ---------- building (life cycle held back) ----------
        internal static void Batch(Action build)
        {
            s_suspend++;
            try { build(); }
            finally { s_suspend--; }
            if (s_suspend == 0)
            {
                SceneData.FlushDeserialize();
                ActivateAllRoots();
            }
        }

        internal static void ActivateAllRoots()
        {
            foreach (var scene in s_scenes.ToArray())
                foreach (var root in scene.roots.ToArray())
                    Activate(root.m_gameObject);
        }

        // ---------- hierarchy ----------
        internal static void Reparent(Transform t, Transform p)
        {
            var go = t.m_gameObject;
            bool wasLive = IsLive(go);
            var oldScene = SceneOf(go);
            if (t.m_parent != null) RemoveRef(t.m_parent.m_children, t);
            else if (oldScene != null) RemoveRef(oldScene.roots, t);
            t.m_parent = p;
            if (p != null) p.m_children.Add(t);
            else
            {
                go.m_scene = oldScene;
                oldScene?.roots.Add(t);
            }
            bool nowLive = IsLive(go);
            if (!wasLive && nowLive) Activate(go);
            else if (wasLive && !nowLive) Deactivate(go);
        }

        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            if (go.m_transform is RectTransform r) return r;
            var old = go.m_transform;
            var rt = (RectTransform)CreateComponent(typeof(RectTransform), go);
            rt.m_parent = old.m_parent;
            rt.m_children.AddRange(old.m_children);
            foreach (var c in rt.m_children) c.m_parent = rt;
            old.m_children.Clear();
            rt.CopyFrom(old);
            var siblings = old.m_parent != null ? old.m_parent.m_children : go.m_scene?.roots;
            if (siblings != null)
            {
                int i = IndexOfRef(siblings, old);
                if (i >= 0) siblings[i] = rt;
            }
            int ci = IndexOfRef(go.m_components, old);
            if (ci >= 0) go.m_components[ci] = rt; else go.m_components.Insert(0, rt);
            go.m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        // ---------- components ----------
        internal static Component CreateComponent(Type type, GameObject go)
        {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_gameObject = go;
            var ctor = type.GetConstructor(AllInstance, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try { ctor.Invoke(c, null); }
                catch (TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
            }
            c.m_gameObject = go;
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.m_transform;
            if (type == typeof(RectTransform)) return EnsureRectTransform(go);

            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.IsDefined(typeof(DisallowMultipleComponent), false) && go.GetComponent(t) != null)
                {
                    Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                    return null;
                }
            }

            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (rt == null || go.GetComponent(rt) != null) continue;
                    if (rt == typeof(RectTransform)) EnsureRectTransform(go);
                    else if (!rt.IsAbstract && !rt.IsInterface) AddComponent(go, rt);
                }
            }

            var c = CreateComponent(type, go);
            go.m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                if (s_suspend == 0 && IsLive(go)) AwakeAndEnable(mb);
            }
            return c;
        }

        // ---------- life cycle ----------
        internal static BehaviourInfo Info(Type type)
        {
            lock (s_infos)
            {
                if (s_infos.TryGetValue(type, out var info)) return info;
                info = new BehaviourInfo
                {
                    Awake = FindLifeCycle(type, "Awake"),
                    OnEnable = FindLifeCycle(type, "OnEnable"),
                    Start = FindLifeCycle(type, "Start"),
                    Update = FindLifeCycle(type, "Update"),
                    LateUpdate = FindLifeCycle(type, "LateUpdate"),
                    FixedUpdate = FindLifeCycle(type, "FixedUpdate"),
                    OnDisable = FindLifeCycle(type, "OnDisable"),
                    OnDestroy = FindLifeCycle(type, "OnDestroy"),
                    OnApplicationPause = FindLifeCycle(type, "OnApplicationPause", typeof(bool)),
                    OnApplicationFocus = FindLifeCycle(type, "OnApplicationFocus", typeof(bool)),
                    OnApplicationQuit = FindLifeCycle(type, "OnApplicationQuit"),
                    OnRectTransformDimensionsChange = FindLifeCycle(type, "OnRectTransformDimensionsChange"),
                };
                s_infos[type] = info;
                return info;
            }
        }

        // the most derived declaration, private or public, in the class or a base class below MonoBehaviour
        static MethodInfo FindLifeCycle(Type type, string name, params Type[] args)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var m = t.GetMethod(name, AllInstance | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null && !m.IsAbstract && !m.ContainsGenericParameters) return m;
            }
            return null;
        }

        // a method by name for SendMessage / Invoke / StartCoroutine(string)
        internal static MethodInfo FindMethod(Type type, string name, int argCount, object arg = null)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != argCount) continue;
                    if (argCount == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                    return m;
                }
            }
            return null;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            catch (Exception e) { Debug.LogException(e, mb); }
            return null;
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            var go = mb.m_gameObject;
            if (mb.m_destroyed || !IsLive(go)) return;
            var info = Info(mb.GetType());
            if (!mb.m_awakeCalled)
            {
                mb.m_awakeCalled = true;
                Call(mb, info.Awake);
            }
            if (mb.m_destroyed || !IsLive(go)) return;
            if (mb.m_enabled && !mb.m_enableCalled)
            {
                mb.m_enableCalled = true;
                Call(mb, info.OnEnable);
            }
        }

        // go has just become active in hierarchy (or was built): Awake and OnEnable down the hierarchy
        internal static void Activate(GameObject go)
        {
            if (s_suspend > 0 || go == null || !IsLive(go)) return;
            ActivateRec(go);
        }

        static void ActivateRec(GameObject go)
        {
            if (go.m_destroyed || !IsLive(go)) return;
            foreach (var c in go.m_components.ToArray())
                if (c is Animator a) a.PlayDefaultState();
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed) AwakeAndEnable(mb);
            foreach (var child in go.m_transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf && ReferenceEquals(child.m_parent, go.m_transform)) ActivateRec(child.m_gameObject);
        }

        // go has just become inactive in hierarchy: OnDisable down the hierarchy, coroutines stop
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAllOf(mb);
                    if (mb.m_enableCalled)
                    {
                        mb.m_enableCalled = false;
                        Call(mb, Info(mb.GetType()).OnDisable);
                    }
                }
            }
            foreach (var child in go.m_transform.m_children.ToArray())
                if (ReferenceEquals(child.m_parent, go.m_transform)) Deactivate(child.m_gameObject);
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_destroyed || !mb.m_awakeCalled || !IsLive(mb.m_gameObject)) return;
            if (mb.m_enabled && !mb.m_enableCalled)
            {
                mb.m_enableCalled = true;
                Call(mb, Info(mb.GetType()).OnEnable);
            }
            else if (!mb.m_enabled && mb.m_enableCalled)
            {
                mb.m_enableCalled = false;
                Call(mb, Info(mb.GetType()).OnDisable);
            }
        }

        internal static void NotifyDimensionsChanged(GameObject go)
        {
            if (!IsLive(go)) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_enableCalled)
                {
                    var m = Info(mb.GetType()).OnRectTransformDimensionsChange;
                    if (m != null) Call(mb, m);
                }
            foreach (var child in go.m_transform.m_children.ToArray())
                if (child is RectTransform rt && rt.anchorMin != rt.anchorMax) NotifyDimensionsChanged(child.m_gameObject);
        }

        // ---------- frame phases ----------
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in s_behaviours.ToArray())
                {
                    if (mb.m_destroyed || !mb.m_enableCalled || mb.m_startCalled) continue;
                    mb.m_startCalled = true;
                    any = true;
                    var r = Call(mb, Info(mb.GetType()).Start);
                    if (r is System.Collections.IEnumerator e && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
                        mb.StartCoroutine(e);
                }
                if (!any) break;
            }
        }

        internal static void RunUpdates(int which)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_enableCalled || !mb.m_startCalled) continue;
                var info = Info(mb.GetType());
                var m = which == 0 ? info.FixedUpdate : which == 1 ? info.Update : info.LateUpdate;
                if (m != null) Call(mb, m);
            }
        }

        internal static void Broadcast(Func<BehaviourInfo, MethodInfo> pick, object[] args)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_enableCalled) continue;
                var m = pick(Info(mb.GetType()));
                if (m != null) Call(mb, m, args);
            }
        }

        // ---------- destruction ----------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            s_pendingDestroy.Add((obj, Time.time + Math.Max(0f, t)));
        }

        internal static void ProcessDestroys()
        {
            for (int pass = 0; pass < 16 && s_pendingDestroy.Count > 0; pass++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_pendingDestroy.Count;)
                {
                    if (s_pendingDestroy[i].due <= Time.time) { due.Add(s_pendingDestroy[i].obj); s_pendingDestroy.RemoveAt(i); }
                    else i++;
                }
                if (due.Count == 0) break;
                foreach (var o in due) DestroyNow(o);
            }
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t when t.m_gameObject != null && t.m_gameObject.m_transform == t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (IsLive(go)) Deactivate(go);
            CallOnDestroy(go);
            if (go.m_destroyed) return;
            var t = go.m_transform;
            var scene = SceneOf(go);
            if (t.m_parent != null) RemoveRef(t.m_parent.m_children, t);
            else if (scene != null) RemoveRef(scene.roots, t);
            MarkDestroyed(go);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && mb.m_awakeCalled && !mb.m_destroyed)
                {
                    var m = Info(mb.GetType()).OnDestroy;
                    mb.m_awakeCalled = false;
                    if (m != null) Call(mb, m);
                }
            foreach (var child in go.m_transform.m_children.ToArray()) CallOnDestroy(child.m_gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (var c in go.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    mb.m_enableCalled = false;
                    Coroutines.StopAllOf(mb);
                    Coroutines.CancelInvoke(mb, null);
                }
            }
            foreach (var child in go.m_transform.m_children.ToArray()) MarkDestroyed(child.m_gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAllOf(mb);
                Coroutines.CancelInvoke(mb, null);
                var info = Info(mb.GetType());
                if (mb.m_enableCalled)
                {
                    mb.m_enableCalled = false;
                    Call(mb, info.OnDisable);
                }
                if (mb.m_awakeCalled)
                {
                    mb.m_awakeCalled = false;
                    Call(mb, info.OnDestroy);
                }
            }
            if (c.m_gameObject != null) RemoveRef(c.m_gameObject.m_components, c);
            c.m_destroyed = true;
        }

        // ---------- messages ----------
        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                MethodInfo m = null;
                if (value != null) m = FindMethod(mb.GetType(), methodName, 1, value);
                if (m == null) m = FindMethod(mb.GetType(), methodName, 0);
                if (m == null && value == null)
                {
                    m = FindMethod(mb.GetType(), methodName, 1);
                    if (m != null && m.GetParameters()[0].ParameterType.IsValueType) m = null;
                }
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                var r = Call(mb, m, ps.Length == 0 ? null : new[] { value });
                if (r is System.Collections.IEnumerator e && mb.m_gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            return received;
        }

        // ---------- search ----------
        internal static IEnumerable<GameObject> AllSceneGameObjects(bool includeInactive)
        {
            foreach (var scene in s_scenes.ToArray())
            {
                if (!scene.isLoaded && scene != s_buildScene) continue;
                foreach (var root in scene.roots.ToArray())
                    foreach (var go in Walk(root.m_gameObject, includeInactive))
                        yield return go;
            }
        }

        static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.m_destroyed || (!includeInactive && !go.m_activeSelf)) yield break;
            yield return go;
            foreach (var child in go.m_transform.m_children.ToArray())
                foreach (var g in Walk(child.m_gameObject, includeInactive))
                    yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in AllSceneGameObjects(includeInactive))
            {
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.m_components.ToArray())
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var go in AllSceneGameObjects(false))
                    if (go.name == name) return go;
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var go in AllSceneGameObjects(false))
            {
                if (go.name != parts[0]) continue;
                if (rootOnly && go.m_transform.m_parent != null) continue;
                if (parts.Length == 1) return go;
                var t = go.m_transform.Find(parts[1]);
                if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
            }
            return null;
        }
    }
}
