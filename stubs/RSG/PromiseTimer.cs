// Stand-in for the RSG promise library's PromiseTimer: waits resolved by Update(deltaTime), written from the game's calls.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// RSG's TimeData also has elapsedUpdates, the number of updates since the wait began. This
    /// stub keeps only elapsedTime and deltaTime.
    /// </summary>
    public struct TimeData
    {
        public float elapsedTime;
        public float deltaTime;
    }

    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        IPromise WaitWhile(Func<TimeData, bool> predicate);
        void Update(float deltaTime);
        bool Cancel(IPromise promise);
    }

    public class PromiseTimer : IPromiseTimer
    {
        private class Wait
        {
            public Promise promise;
            public Func<TimeData, bool> predicate;
            public float startTime;
            public TimeData data;
        }

        private readonly List<Wait> _waits = new List<Wait>();
        private float _curTime;

        public IPromise WaitFor(float seconds)
        {
            return WaitUntil(t => t.elapsedTime >= seconds);
        }

        public IPromise WaitWhile(Func<TimeData, bool> predicate)
        {
            return WaitUntil(t => !predicate(t));
        }

        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { promise = new Promise(), predicate = predicate, startTime = _curTime };
            _waits.Add(wait);
            return wait.promise;
        }

        public bool Cancel(IPromise promise)
        {
            var wait = _waits.Find(w => w.promise == promise);
            if (wait == null) return false;
            _waits.Remove(wait);
            wait.promise.Reject(new PromiseCancelledException("promise timer wait cancelled"));
            return true;
        }

        public void Update(float deltaTime)
        {
            _curTime += deltaTime;
            foreach (var wait in _waits.ToArray())
            {
                if (!_waits.Contains(wait)) continue;
                wait.data.deltaTime = deltaTime;
                wait.data.elapsedTime = _curTime - wait.startTime;
                bool done;
                try { done = wait.predicate(wait.data); }
                catch (Exception e)
                {
                    _waits.Remove(wait);
                    wait.promise.Reject(e);
                    continue;
                }
                if (!done) continue;
                _waits.Remove(wait);
                wait.promise.Resolve();
            }
        }
    }
}
