// Stand-in for UniRx's Unity-side operators (UniRx library, part of UniRx.Observable): coroutines as
// observables and back, and the time- and frame-based operators, all run on the Unity host's frame loop by
// the MainThreadDispatcher (Time.time for times, Time.frameCount for frames).
using System;
using System.Collections;
using System.Collections.Generic;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>
        /// Runs the coroutine on the MainThreadDispatcher at each subscription; emits Unit when it ends (or at each
        /// yield when publishEveryYield), then completes. An exception in it (or a nested IEnumerator) is sent as
        /// OnError; disposing stops it at its next step.
        /// </summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                BooleanDisposable cancel = new BooleanDisposable();
                Action onYield = null;
                if (publishEveryYield)
                {
                    onYield = () => observer.OnNext(Unit.Default);
                }
                Action onEnd = () =>
                {
                    if (!publishEveryYield)
                    {
                        observer.OnNext(Unit.Default);
                    }
                    observer.OnCompleted();
                };
                MainThreadDispatcher.StartCoroutine(RunCoroutine(coroutine(), cancel, onYield, onEnd, observer.OnError));
                return cancel;
            });
        }

        /// <summary>Runs the coroutine, which reports to the given observer itself, on the MainThreadDispatcher.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return RxObservable.Create<T>(observer =>
            {
                BooleanDisposable cancel = new BooleanDisposable();
                IObserver<T> guarded = System.Reactive.Observer.Create<T>(
                    x =>
                    {
                        if (!cancel.IsDisposed)
                        {
                            observer.OnNext(x);
                        }
                    },
                    e =>
                    {
                        if (!cancel.IsDisposed)
                        {
                            observer.OnError(e);
                        }
                    },
                    () =>
                    {
                        if (!cancel.IsDisposed)
                        {
                            observer.OnCompleted();
                        }
                    });
                MainThreadDispatcher.StartCoroutine(RunCoroutine(coroutine(guarded), cancel, null, null, guarded.OnError));
                return cancel;
            });
        }

        public static IObservable<Unit> ToObservable(this IEnumerator coroutine, bool publishEveryYield = false)
        {
            return FromCoroutine(() => coroutine, publishEveryYield);
        }

        // Steps the routine, nested IEnumerators included, and hands other yields (WaitForSeconds, Coroutine,
        // null...) on to the host.
        private static IEnumerator RunCoroutine(IEnumerator routine, BooleanDisposable cancel, Action onYield, Action onEnd, Action<Exception> onError)
        {
            Stack<IEnumerator> stack = new Stack<IEnumerator>();
            stack.Push(routine);
            while (stack.Count > 0)
            {
                if (cancel.IsDisposed)
                {
                    yield break;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    if (!cancel.IsDisposed)
                    {
                        onError(e);
                    }
                    yield break;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                if (onYield != null && !cancel.IsDisposed)
                {
                    onYield();
                }
                yield return current;
            }
            if (onEnd != null && !cancel.IsDisposed)
            {
                onEnd();
            }
        }

        /// <summary>After each value of the source, runs the coroutine made from it; emits Unit when that ends.</summary>
        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, Func<T, IEnumerator> selector)
        {
            return RxObservable.SelectMany(source, x => FromCoroutine(() => selector(x)));
        }

        /// <summary>An enumerator that a coroutine can yield on: it subscribes and waits until the source ends; an error is thrown.</summary>
        public static IEnumerator ToAwaitableEnumerator<T>(this IObservable<T> source)
        {
            bool done = false;
            Exception error = null;
            using (source.Subscribe(_ => { }, e =>
            {
                error = e;
                done = true;
            }, () => done = true))
            {
                while (!done)
                {
                    yield return null;
                }
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>Emits 0 and completes once dueTime has passed on Time.time.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return RxObservable.Create<long>(observer => MainThreadDispatcher.Instance.After(dueTime, () =>
            {
                observer.OnNext(0L);
                observer.OnCompleted();
            }));
        }

        /// <summary>Emits 0, 1, 2... each time period passes on Time.time (at most once a frame).</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return RxObservable.Create<long>(observer =>
            {
                MainThreadDispatcher dispatcher = MainThreadDispatcher.Instance;
                SerialDisposable timer = new SerialDisposable();
                float seconds = (float)period.TotalSeconds;
                float next = UnityEngine.Time.time + seconds;
                long count = 0;
                Action tick = null;
                tick = () =>
                {
                    next += seconds;
                    timer.Disposable = dispatcher.At(next, tick);
                    observer.OnNext(count++);
                };
                timer.Disposable = dispatcher.At(next, tick);
                return timer;
            });
        }

        /// <summary>Hands each notification on in a later Update of the MainThreadDispatcher.</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return Deliver(source, (dispatcher, action) => dispatcher.Post(action), false);
        }

        /// <summary>Hands OnNext and OnCompleted on once dueTime has passed on Time.time; OnError at once.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Deliver(source, (dispatcher, action) => dispatcher.After(dueTime, action), true);
        }

        /// <summary>Hands OnNext and OnCompleted on frameCount frames later; OnError at once.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Deliver(source, (dispatcher, action) => dispatcher.AfterFrames(frameCount, action), true);
        }

        // Subscribes to the source and hands its notifications to the observer through the dispatcher, in order.
        private static IObservable<T> Deliver<T>(IObservable<T> source, Func<MainThreadDispatcher, Action, IDisposable> schedule, bool errorAtOnce)
        {
            return RxObservable.Create<T>(observer =>
            {
                MainThreadDispatcher dispatcher = MainThreadDispatcher.Instance;
                BooleanDisposable cancel = new BooleanDisposable();
                Action<Action> send = action => schedule(dispatcher, () =>
                {
                    if (!cancel.IsDisposed)
                    {
                        action();
                    }
                });
                IDisposable subscription = source.Subscribe(
                    x => send(() => observer.OnNext(x)),
                    e =>
                    {
                        if (errorAtOnce)
                        {
                            cancel.Dispose();
                            observer.OnError(e);
                        }
                        else
                        {
                            send(() => observer.OnError(e));
                        }
                    },
                    () => send(observer.OnCompleted));
                return new CompositeDisposable(cancel, subscription);
            });
        }

        /// <summary>Fails with TimeoutException when dueTime passes on Time.time without a notification.</summary>
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Create<T>(observer =>
            {
                MainThreadDispatcher dispatcher = MainThreadDispatcher.Instance;
                object gate = new object();
                bool finished = false;
                long id = 0;
                SerialDisposable timer = new SerialDisposable();
                SingleAssignmentDisposable subscription = new SingleAssignmentDisposable();
                Action<long> arm = null;
                arm = armedId => timer.Disposable = dispatcher.After(dueTime, () =>
                {
                    lock (gate)
                    {
                        if (finished || id != armedId)
                        {
                            return;
                        }
                        finished = true;
                    }
                    subscription.Dispose();
                    observer.OnError(new TimeoutException());
                });
                arm(0);
                subscription.Disposable = source.Subscribe(
                    x =>
                    {
                        long current;
                        lock (gate)
                        {
                            if (finished)
                            {
                                return;
                            }
                            current = ++id;
                        }
                        observer.OnNext(x);
                        arm(current);
                    },
                    e =>
                    {
                        lock (gate)
                        {
                            if (finished)
                            {
                                return;
                            }
                            finished = true;
                        }
                        timer.Dispose();
                        observer.OnError(e);
                    },
                    () =>
                    {
                        lock (gate)
                        {
                            if (finished)
                            {
                                return;
                            }
                            finished = true;
                        }
                        timer.Dispose();
                        observer.OnCompleted();
                    });
                return new CompositeDisposable(subscription, timer);
            });
        }

        /// <summary>Passes a value on, then drops the values that come before dueTime has passed on Time.time.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Create<T>(observer =>
            {
                bool open = true;
                float reopenAt = 0f;
                return source.Subscribe(
                    x =>
                    {
                        float now = UnityEngine.Time.time;
                        if (!open && now < reopenAt)
                        {
                            return;
                        }
                        open = false;
                        reopenAt = now + (float)dueTime.TotalSeconds;
                        observer.OnNext(x);
                    },
                    observer.OnError,
                    observer.OnCompleted);
            });
        }
    }
}
