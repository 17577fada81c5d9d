// Stand-in for UnityEngine.SceneManagement (Unity engine): Scene, SceneManager, LoadSceneMode. LoadSceneAsync runs
// the builder registered with SceneData.RegisterScene on a later frame (the scene's objects appear and wake up then).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneImpl m_impl;

        internal Scene(SceneImpl impl) { m_impl = impl; }

        public int handle => m_impl?.handle ?? 0;
        public string name => m_impl?.name;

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
            internal int frame;
        }

        static readonly List<Operation> s_ops = new List<Operation>();

        internal static void Reset()
        {
            s_ops.Clear();
        }

        static List<SceneImpl> Loaded()
        {
            var r = new List<SceneImpl>();
            var _ = Engine.ActiveScene;
            foreach (var s in Engine.s_scenes)
                if (s.isLoaded && s != Engine.s_dontDestroyScene) r.Add(s);
            return r;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_impl == null || !scene.m_impl.isLoaded)
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            var _ = Engine.ActiveScene;
            Engine.s_activeScene = scene.m_impl;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in Loaded())
                if (s.name == name || s.path == name) return new Scene(s);
            return default;
        }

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

        // called by EngineLoop.Frame before Start/Update
        internal static void ProcessOperations()
        {
            foreach (var o in s_ops.ToArray())
            {
                if (o.frame >= Time.frameCount) continue;    // requested in this frame: next frame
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
        }

        static void Load(Operation o)
        {
            SceneData.TryGetBuilder(o.name, out var build);
            if (o.mode == LoadSceneMode.Single)
                foreach (var s in Loaded()) Unload(s);
            // Here buildIndex is the scene's position in the loaded-scene list. In Unity it is the
            // scene's index in the build settings.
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
        }
    }
}
