// Stand-in for the RSG promise library (C-Sharp-Promise): a small working promise, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public class PromiseCancelledException : Exception
    {
        public PromiseCancelledException() : base("promise cancelled") { }
        public PromiseCancelledException(string message) : base(message) { }
    }

    public interface IPendingPromise
    {
        void Resolve();
        void Reject(Exception ex);
    }

    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Then(Action onResolved, Action<Exception> onRejected);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
        void Done();
        void Done(Action onResolved);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
        IPromise<R> Then<R>(Func<T, R> onResolved);
        void Done();
    }

    // The settling state shared by Promise and Promise<T>: handlers added after settling run at once.
    internal sealed class Settler
    {
        public PromiseState state;
        public Exception error;
        private List<Action> _handlers = new List<Action>();

        public void Listen(Action onResolved, Action<Exception> onRejected)
        {
            Action handler = () => { if (state == PromiseState.Resolved) onResolved(); else onRejected(error); };
            if (state == PromiseState.Pending) _handlers.Add(handler);
            else handler();
        }

        public void Settle(PromiseState newState, Exception ex)
        {
            // The RSG library throws its own PromiseStateException when a promise that is already
            // settled is resolved or rejected again. This stub throws InvalidOperationException
            // instead, so a handler that catches only the library's exception type will not catch
            // this one.
            if (state != PromiseState.Pending)
                throw new InvalidOperationException("promise is already " + state);
            state = newState;
            error = ex;
            var handlers = _handlers;
            _handlers = null;
            foreach (var h in handlers) h();
        }
    }

    public class Promise : IPromise, IPendingPromise
    {
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        private readonly Settler _s = new Settler();

        public PromiseState CurState { get { return _s.state; } }

        public void Resolve() { _s.Settle(PromiseState.Resolved, null); }
        public void Reject(Exception ex) { _s.Settle(PromiseState.Rejected, ex); }

        internal static void ReportUnhandled(object sender, Exception ex)
        {
            if (UnhandledException != null) UnhandledException(sender, new ExceptionEventArgs(ex));
        }

        // Runs a callback; a throw rejects the given promise instead.
        internal static void Try(IPendingPromise result, Action callback)
        {
            try { callback(); }
            catch (Exception e) { result.Reject(e); return; }
            result.Resolve();
        }

        private static void Forward(IPromise next, Promise result)
        {
            if (next == null) result.Resolve();
            else next.Then(result.Resolve, result.Reject);
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            _s.Listen(() => Try(result, onResolved), result.Reject);
            return result;
        }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            _s.Listen(() => Try(result, onResolved), ex => Try(result, () => onRejected(ex)));
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            _s.Listen(() =>
            {
                IPromise next;
                try { next = onResolved(); }
                catch (Exception e) { result.Reject(e); return; }
                Forward(next, result);
            }, result.Reject);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            _s.Listen(result.Resolve, ex => Try(result, () => onRejected(ex)));
            return result;
        }

        public IPromise Finally(Action onComplete)
        {
            var result = new Promise();
            _s.Listen(() => Try(result, onComplete), ex =>
            {
                try { onComplete(); }
                catch (Exception e) { result.Reject(e); return; }
                result.Reject(ex);
            });
            return result;
        }

        public void Done()
        {
            _s.Listen(() => { }, ex => ReportUnhandled(this, ex));
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Done();
        }

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise Rejected(Exception ex)
        {
            var p = new Promise();
            p.Reject(ex);
            return p;
        }

        public static IPromise All(params IPromise[] promises) { return All((IEnumerable<IPromise>)promises); }

        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            var result = new Promise();
            int remaining = list.Count;
            if (remaining == 0) result.Resolve();
            foreach (var p in list)
            {
                p.Then(() =>
                {
                    if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve();
                }, ex =>
                {
                    if (result.CurState == PromiseState.Pending) result.Reject(ex);
                });
            }
            return result;
        }

        public static IPromise Race(params IPromise[] promises) { return Race((IEnumerable<IPromise>)promises); }

        public static IPromise Race(IEnumerable<IPromise> promises)
        {
            var list = promises.ToList();
            if (list.Count == 0) throw new InvalidOperationException("Race needs at least one promise");
            var result = new Promise();
            foreach (var p in list)
            {
                p.Then(() => { if (result.CurState == PromiseState.Pending) result.Resolve(); },
                    ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }
            return result;
        }

        public static IPromise Sequence(params Func<IPromise>[] fns) { return Sequence((IEnumerable<Func<IPromise>>)fns); }

        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            IPromise chain = Resolved();
            foreach (var fn in fns) chain = chain.Then(fn);
            return chain;
        }
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly Settler _s = new Settler();
        private T _value;

        public PromiseState CurState { get { return _s.state; } }

        public void Resolve(T value)
        {
            if (_s.state == PromiseState.Pending) _value = value;
            _s.Settle(PromiseState.Resolved, null);
        }

        public void Reject(Exception ex) { _s.Settle(PromiseState.Rejected, ex); }

        public IPromise Then(Action<T> onResolved)
        {
            var result = new Promise();
            _s.Listen(() => Promise.Try(result, () => onResolved(_value)), result.Reject);
            return result;
        }

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            _s.Listen(() => Promise.Try(result, () => onResolved(_value)),
                ex => Promise.Try(result, () => onRejected(ex)));
            return result;
        }

        public IPromise<R> Then<R>(Func<T, R> onResolved)
        {
            var result = new Promise<R>();
            _s.Listen(() =>
            {
                R value;
                try { value = onResolved(_value); }
                catch (Exception e) { result.Reject(e); return; }
                result.Resolve(value);
            }, result.Reject);
            return result;
        }

        public void Done()
        {
            _s.Listen(() => { }, ex => Promise.ReportUnhandled(this, ex));
        }

        public static IPromise<T> Resolved(T value)
        {
            var p = new Promise<T>();
            p.Resolve(value);
            return p;
        }

        public static IPromise<T> Rejected(Exception ex)
        {
            var p = new Promise<T>();
            p.Reject(ex);
            return p;
        }
    }
}
