// Stand-in for UniRx's disposables (ICancelable, Disposable, CompositeDisposable, SerialDisposable,
// SingleAssignmentDisposable, BooleanDisposable), handing the work on to System.Reactive.Disposables.
using System;
using System.Collections;
using System.Collections.Generic;
using Rx = System.Reactive.Disposables;

namespace UniRx
{
    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = Rx.Disposable.Empty;

        public static IDisposable Create(Action disposeAction)
        {
            return Rx.Disposable.Create(disposeAction);
        }
    }

    public sealed class BooleanDisposable : ICancelable
    {
        private readonly Rx.BooleanDisposable _inner = new Rx.BooleanDisposable();

        public bool IsDisposed { get { return _inner.IsDisposed; } }

        public void Dispose() { _inner.Dispose(); }
    }

    public sealed class SingleAssignmentDisposable : ICancelable
    {
        private readonly Rx.SingleAssignmentDisposable _inner = new Rx.SingleAssignmentDisposable();

        public bool IsDisposed { get { return _inner.IsDisposed; } }

        public IDisposable Disposable
        {
            get { return _inner.Disposable; }
            set { _inner.Disposable = value; }
        }

        public void Dispose() { _inner.Dispose(); }
    }

    /// <summary>Holds one disposable; assigning a new one disposes the previous one.</summary>
    public sealed class SerialDisposable : ICancelable
    {
        private readonly Rx.SerialDisposable _inner = new Rx.SerialDisposable();

        public bool IsDisposed { get { return _inner.IsDisposed; } }

        public IDisposable Disposable
        {
            get { return _inner.Disposable; }
            set { _inner.Disposable = value; }
        }

        public void Dispose() { _inner.Dispose(); }
    }

    /// <summary>A group of disposables disposed together; Clear disposes them and keeps the group usable.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, ICancelable
    {
        private readonly Rx.CompositeDisposable _inner;

        public CompositeDisposable() { _inner = new Rx.CompositeDisposable(); }
        public CompositeDisposable(params IDisposable[] disposables) { _inner = new Rx.CompositeDisposable(disposables); }

        public int Count { get { return _inner.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsDisposed { get { return _inner.IsDisposed; } }

        public void Add(IDisposable item) { _inner.Add(item); }
        public bool Remove(IDisposable item) { return _inner.Remove(item); }
        public void Clear() { _inner.Clear(); }
        public bool Contains(IDisposable item) { return _inner.Contains(item); }
        public void CopyTo(IDisposable[] array, int arrayIndex) { _inner.CopyTo(array, arrayIndex); }
        public void Dispose() { _inner.Dispose(); }

        public IEnumerator<IDisposable> GetEnumerator() { return _inner.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
