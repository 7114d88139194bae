// Stand-in for UniRx.ReactiveProperty<T> (UniRx library): a value that notifies its subscribers when it
// changes; a new subscriber gets the current value first.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        private static readonly IEqualityComparer<T> Comparer = EqualityComparer<T>.Default;

        private readonly Rx.Subject<T> _changed = new Rx.Subject<T>();
        private T _value;
        private bool _hasValue;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
            _hasValue = true;
        }

        public T Value
        {
            get { return _value; }
            // Setting a value after Dispose reaches the disposed Rx subject here, which throws
            // ObjectDisposedException, whereas UniRx stores the value and skips the notification.
            set
            {
                if (_hasValue && Comparer.Equals(_value, value))
                {
                    return;
                }
                SetValueAndForceNotify(value);
            }
        }

        public bool HasValue { get { return _hasValue; } }

        public void SetValueAndForceNotify(T value)
        {
            _value = value;
            _hasValue = true;
            _changed.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (_changed.IsDisposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            if (_hasValue)
            {
                observer.OnNext(_value);
            }
            return _changed.Subscribe(observer);
        }

        public void Dispose()
        {
            if (!_changed.IsDisposed)
            {
                _changed.OnCompleted();
                _changed.Dispose();
            }
        }

        public override string ToString() { return _value == null ? "(null)" : _value.ToString(); }
    }
}
