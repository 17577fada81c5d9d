// Stand-in only (no Unity counterpart): the frame loop of the engine stand-in. The host (and the tests) call Frame()
// once per frame; other stand-ins hook BeforeFrame or Post() to deliver work on the frame loop's thread.
using System;
using System.Collections.Concurrent;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float DefaultFrameTime = 1f / 60f;

        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static bool s_inFrame;

        /// <summary>Raised at the start of every frame, on the frame loop's thread (after Time has advanced).</summary>
        public static event Action BeforeFrame;

        /// <summary>Set by Application.Quit; the host ends its loop when it sees it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The thread that runs the frames (the first to call Frame).</summary>
        public static int MainThreadId { get; private set; } = -1;

        /// <summary>Runs the action on the frame loop's thread at the start of the next frame (thread-safe).</summary>
        public static void Post(Action action)
        {
            if (action != null) s_posted.Enqueue(action);
        }

        public static void Frame() => Frame(DefaultFrameTime);

        /// <summary>One engine frame: time, input, posted work and BeforeFrame, scene loads, Start, FixedUpdate, Update,
        /// coroutines and Invokes, LateUpdate, end-of-frame coroutines, delayed Destroy.</summary>
        public static void Frame(float deltaTime)
        {
            if (s_inFrame) throw new InvalidOperationException("EngineLoop.Frame called from inside a frame");
            s_inFrame = true;
            try
            {
                if (MainThreadId < 0) MainThreadId = Environment.CurrentManagedThreadId;
                Time.Advance(deltaTime);
                Input.NextFrame();
                while (s_posted.TryDequeue(out var a))
                {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
                var before = BeforeFrame;
                if (before != null)
                {
                    foreach (Action h in before.GetInvocationList())
                    {
                        try { h(); } catch (Exception e) { Debug.LogException(e); }
                    }
                }
                SceneManagement.SceneManager.ProcessOperations();
                Engine.RunStarts();
                Engine.RunUpdates(0);
                Engine.RunUpdates(1);
                Coroutines.RunAfterUpdate();
                Engine.RunUpdates(2);
                Coroutines.RunEndOfFrame();
                Engine.ProcessDestroys();
            }
            finally
            {
                s_inFrame = false;
            }
        }

        /// <summary>Runs n frames.</summary>
        public static void Frames(int n, float deltaTime = DefaultFrameTime)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Frame(deltaTime);
        }

        /// <summary>OnApplicationPause(paused) to every active behaviour, as the player does when the app is paused.</summary>
        public static void ApplicationPause(bool paused) => Engine.Broadcast(i => i.OnApplicationPause, new object[] { paused });

        /// <summary>OnApplicationFocus(focus) to every active behaviour.</summary>
        public static void ApplicationFocus(bool focus) => Engine.Broadcast(i => i.OnApplicationFocus, new object[] { focus });

        /// <summary>Forgets every scene, object, coroutine, registered scene builder, time and input state
        /// (a fresh engine, e.g. between tests). Static state of the game itself is not touched.</summary>
        public static void Reset()
        {
            while (s_posted.TryDequeue(out _)) { }
            QuitRequested = false;
            Engine.Reset();
            Coroutines.Reset();
            Time.Reset();
            Input.Reset();
            SceneData.Reset();
            SceneManagement.SceneManager.Reset();
        }
    }
}
