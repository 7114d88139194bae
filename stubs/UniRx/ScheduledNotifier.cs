// Stand-in for UniRx.ScheduledNotifier<T> (UniRx library): an IProgress<T> whose reports are sent to its
// subscribers.
using System;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
    public class ScheduledNotifier<T> : IObservable<T>, IProgress<T>
    {
        private readonly Rx.Subject<T> _trigger = new Rx.Subject<T>();

        public void Report(T value) { _trigger.OnNext(value); }

        public IDisposable Subscribe(IObserver<T> observer) { return _trigger.Subscribe(observer); }
    }
}
