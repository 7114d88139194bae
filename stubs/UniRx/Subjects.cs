// Stand-in for UniRx's subjects (ISubject, Subject, BehaviorSubject), handing the work on to
// System.Reactive.Subjects.
using System;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult>
    {
    }

    public interface ISubject<T> : ISubject<T, T>
    {
    }

    /// <summary>Sends each notification to every current subscriber.</summary>
    public sealed class Subject<T> : ISubject<T>, IDisposable
    {
        private readonly Rx.Subject<T> _inner = new Rx.Subject<T>();

        public void OnNext(T value) { _inner.OnNext(value); }
        public void OnError(Exception error) { _inner.OnError(error); }
        public void OnCompleted() { _inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return _inner.Subscribe(observer); }
        public void Dispose() { _inner.Dispose(); }
    }

    /// <summary>A subject that holds the latest value (or the error) and sends it to each new subscriber.</summary>
    public sealed class BehaviorSubject<T> : ISubject<T>, IDisposable
    {
        private readonly Rx.BehaviorSubject<T> _inner;

        public BehaviorSubject(T defaultValue) { _inner = new Rx.BehaviorSubject<T>(defaultValue); }

        public void OnNext(T value) { _inner.OnNext(value); }
        public void OnError(Exception error) { _inner.OnError(error); }
        public void OnCompleted() { _inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return _inner.Subscribe(observer); }
        public void Dispose() { _inner.Dispose(); }
    }
}
