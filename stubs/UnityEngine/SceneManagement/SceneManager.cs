// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene, SceneManager, LoadSceneMode. LoadSceneAsync runs
// the builder registered with SceneData.RegisterScene on a later frame (the scene's objects appear and wake up then).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    [Serializable]
    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneImpl m_impl;

        internal Scene(SceneImpl impl) { m_impl = impl; }

        public int handle => m_impl?.handle ?? 0;
        public string name => m_impl?.name;
        public string path => m_impl?.path;
        public int buildIndex => m_impl?.buildIndex ?? -1;
        public bool isLoaded => m_impl != null && m_impl.isLoaded;
        public bool isDirty => false;
        public int rootCount => m_impl?.roots.Count ?? 0;
        public bool IsValid() => m_impl != null;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_impl == null) return;
            foreach (var t in m_impl.roots)
                if (!t.m_gameObject.m_destroyed) rootGameObjects.Add(t.m_gameObject);
        }

        public static bool operator ==(Scene a, Scene b) => a.m_impl == b.m_impl;
        public static bool operator !=(Scene a, Scene b) => a.m_impl != b.m_impl;
        public bool Equals(Scene other) => m_impl == other.m_impl;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        sealed class Operation
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
            internal SceneImpl unload;
            internal int frame;
        }

        static readonly List<Operation> s_ops = new List<Operation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Reset()
        {
            s_ops.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        static List<SceneImpl> Loaded()
        {
            var r = new List<SceneImpl>();
            var _ = Engine.ActiveScene;
            foreach (var s in Engine.s_scenes)
                if (s.isLoaded && s != Engine.s_dontDestroyScene) r.Add(s);
            return r;
        }

        public static int sceneCount => Loaded().Count;
        public static int sceneCountInBuildSettings => 1;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_impl == null || !scene.m_impl.isLoaded)
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            var old = Engine.ActiveScene;
            Engine.s_activeScene = scene.m_impl;
            if (old != scene.m_impl) activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(Loaded()[index]);

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in Loaded())
                if (s.name == name || s.path == name) return new Scene(s);
            return default;
        }

        public static Scene GetSceneByPath(string scenePath) => GetSceneByName(scenePath);
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var s in Loaded())
                if (s.buildIndex == buildIndex) return new Scene(s);
            return default;
        }

        public static Scene CreateScene(string sceneName)
        {
            var s = new SceneImpl(sceneName) { isLoaded = true };
            Engine.s_scenes.Add(s);
            return new Scene(s);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => Engine.MoveToScene(go, scene.m_impl);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters p) => LoadSceneAsync(sceneName, p.loadSceneMode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!SceneData.TryGetBuilder(sceneName, out _))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            s_ops.Add(new Operation { name = sceneName, mode = mode, op = op, frame = Time.frameCount });
            return op;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        // Unity completes a LoadScene at the start of the next frame too
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene, UnloadSceneOptions.None);

        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            if (scene.m_impl == null || !scene.m_impl.isLoaded) return null;
            var op = new AsyncOperation();
            s_ops.Add(new Operation { unload = scene.m_impl, op = op, frame = Time.frameCount });
            return op;
        }

        // called by EngineLoop.Frame before Start/Update
        internal static void ProcessOperations()
        {
            foreach (var o in s_ops.ToArray())
            {
                if (o.frame >= Time.frameCount) continue;    // requested in this frame: next frame
                if (o.unload != null)
                {
                    s_ops.Remove(o);
                    Unload(o.unload);
                    o.op.Complete();
                    continue;
                }
                if (!o.op.allowSceneActivation) { o.op.m_progress = 0.9f; continue; }
                s_ops.Remove(o);
                Load(o);
            }
        }

        static void Unload(SceneImpl scene)
        {
            foreach (var root in scene.roots.ToArray()) Engine.DestroyNow(root.m_gameObject);
            scene.isLoaded = false;
            Engine.s_scenes.Remove(scene);
            if (Engine.s_activeScene == scene)
            {
                Engine.s_activeScene = null;
                foreach (var s in Engine.s_scenes)
                    if (s.isLoaded && s != Engine.s_dontDestroyScene) { Engine.s_activeScene = s; break; }
            }
            sceneUnloaded?.Invoke(new Scene(scene));
        }

        static void Load(Operation o)
        {
            SceneData.TryGetBuilder(o.name, out var build);
            if (o.mode == LoadSceneMode.Single)
                foreach (var s in Loaded()) Unload(s);
            var scene = new SceneImpl(o.name) { buildIndex = Engine.s_scenes.Count };
            Engine.s_scenes.Add(scene);
            var prev = Engine.s_buildScene;
            Engine.s_buildScene = scene;
            Engine.s_suspend++;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Engine.s_suspend--;
                Engine.s_buildScene = prev;
            }
            scene.isLoaded = true;
            if (o.mode == LoadSceneMode.Single || Engine.s_activeScene == null) Engine.s_activeScene = scene;
            if (Engine.s_suspend == 0)
            {
                SceneData.FlushDeserialize();
                foreach (var root in scene.roots.ToArray()) Engine.Activate(root.m_gameObject);
            }
            o.op.Complete();
            sceneLoaded?.Invoke(new Scene(scene), o.mode);
        }
    }
}
