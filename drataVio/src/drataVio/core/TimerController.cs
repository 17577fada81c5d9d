/*
 * Runs countdown and count-up timers from a single coroutine on App.instance that ticks about once
 * per server second. Registering a timer adds it to a lazily created singleton list and starts the
 * coroutine if it isn't running; removing the last timer stops it. Each tick reads App.ServerNow
 * once and hands that time to every timer. A countdown Timer calls its tick delegate at multiples
 * of its interval, then removes itself and calls done once no time remains. An UpTimer reports
 * elapsed seconds on every tick until the caller deregisters it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace drataVio.core
{
    /// <summary>
    /// Timer for DateTime objects as used with Models.
    ///  
    /// Why not App.promiseTimer.WaitFor()?
    /// - constantly creating new promises (gc allocs) for each server event is consuming resources
    /// - serverOffset can change between two events, we need a new promise
    /// 
    /// Sample
    /// 
    /// // obtain DateTime from a model
    /// var finish = Models.quest.finish;
    /// 
    /// // register your timer
    /// TimerController.RegisterTimer(finish, delegate // done handler
    /// {
    ///     Debug.Log("Timer finished!");
    /// });
    /// </summary>
    public sealed class TimerController
    {
        /// <summary>
        /// The tick fires when the rounded-up remaining seconds are a multiple of the interval.
        /// With interval 5, 9.3 s remaining rounds up to 10 and fires, while 8.7 s rounds up to 9
        /// and doesn't. An interval of 0 gives NaN from the modulo and never fires.
        /// </summary>
        public sealed class Timer : ITimer
        {
            public delegate void DoneDelegate();
            
            public delegate void TickDelegate(double remainingSeconds);

            private readonly DateTime _end;

            private readonly TickDelegate _tick;

            private readonly int _interval;

            private readonly DoneDelegate _done;

            public Timer(DateTime end, TickDelegate tick, int interval, DoneDelegate done)
            {
                _end = end;
                _tick = tick;
                _interval = interval;
                _done = done;
            }

            public void HandleTick(DateTime serverUtc)
            {
                var remain = (_end - serverUtc).TotalSeconds;
                if (_tick != null && Math.Ceiling(remain) % _interval == 0)
                {
                    try
                    {
                        _tick(remain);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }

                // When the time runs out, the final call also ticks, because -0.2 rounds up to -0,
                // a multiple of every interval. The timer deregisters before done runs, so done
                // runs once and may register new timers; an exception from tick is logged and
                // doesn't stop done.
                if (remain <= 0)
                {
                    DeregisterTimer(this);
                    
                    if (_done != null)
                        _done();
                }
            }
        }

        /// <summary>
        /// Throws for a null tick. It never removes itself, so the caller must pass it to
        /// DeregisterTimer.
        /// </summary>
        public sealed class UpTimer : ITimer
        {
            public delegate void TickDelegate(double elapsedSeconds);

            private readonly DateTime _start;

            private readonly TickDelegate _tick;

            public UpTimer(DateTime start, TickDelegate tick)
            {
                if (tick == null) throw new ArgumentNullException("tick");
                _start = start;
                _tick = tick;
            }

            public void HandleTick(DateTime serverUtc)
            {
                _tick((serverUtc - _start).TotalSeconds);
            }
        }

        public interface ITimer
        {
            void HandleTick(DateTime serverUtc);
        }

        private static TimerController _instance;

        private readonly List<ITimer> _timers = new List<ITimer>();

        private Coroutine _tickCoroutine;

        private static TimerController Instance()
        {
            return _instance ?? (_instance = new TimerController());
        }

        public static UpTimer RegisterUpTimer(DateTime start, UpTimer.TickDelegate tick)
        {
            var instance = Instance();
            var timer = new UpTimer(start, tick);
            instance._timers.Add(timer);
            instance.HandleCoroutine();
            return timer;
        }
        
        public static Timer RegisterTimer(DateTime end, Timer.DoneDelegate doneDelegate)
        {
            return RegisterTimer(end, null, 1, doneDelegate);
        }
        
        public static Timer RegisterTimer(DateTime end, Timer.TickDelegate tickDelegate, int interval)
        {
            return RegisterTimer(end, tickDelegate, interval, null);
        }
        
        /// <summary>
        /// Defaults give one tick per whole second and no done handler. Each call adds a new timer,
        /// even for the same end time.
        /// </summary>
        public static Timer RegisterTimer(DateTime end, Timer.TickDelegate tickDelegate, int interval = 1, Timer.DoneDelegate onDone = null)
        {
            var instance = Instance();
            var timer = new Timer(end, tickDelegate, interval, onDone);
            instance._timers.Add(timer);
            instance.HandleCoroutine();
            return timer;
        }

        public static void DeregisterTimer(ITimer timer)
        {
            var instance = Instance();
            instance._timers.Remove(timer);
            instance.HandleCoroutine();
        }

        /// <summary>
        /// Starts the coroutine on the first registration and stops it when the list is empty. In
        /// all other states it does nothing.
        /// </summary>
        private void HandleCoroutine()
        {
            // handle start
            if (_tickCoroutine == null && _timers.Count >= 1)
            {
                _tickCoroutine = App.instance.StartCoroutine(Tick());
                return;
            }

            // handle stop
            if (_tickCoroutine != null && _timers.Count == 0)
            {
                App.instance.StopCoroutine(_tickCoroutine);
                _tickCoroutine = null;
            }
        }

        private IEnumerator Tick()
        {
            while (_timers.Count > 0)
            {
                var now = App.ServerNow;
                // copy on iterate as hidden timer can be deregistered during foreach loop
                foreach (var timer in _timers.ToArray())
                    try
                    {
                        timer.HandleTick(now);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }

                // Waits until the next whole server second: at 12:00:05.250 it waits 0.75 s, so
                // ticks stay aligned with second boundaries.
                yield return new WaitForSeconds(1 - now.Millisecond * .001f);
            }
            // Reached once the list is empty. It clears the coroutine handle so that a later
            // registration starts a new loop.
            HandleCoroutine();
        }
    }
}
