// Stand-in for UniRx's UnityEngine.UI extensions (UniRx, not rebuilt): a control's event as an observable, subscribed through its listeners.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction handler = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(handler);
                return Disposable.Create(() => button.onClick.RemoveListener(handler));
            });
        }

        private static IObservable<T> FromEvent<T>(UnityEvent<T> unityEvent, Func<T> current)
        {
            return Observable.Create<T>(observer =>
            {
                observer.OnNext(current());
                UnityAction<T> handler = observer.OnNext;
                unityEvent.AddListener(handler);
                return Disposable.Create(() => unityEvent.RemoveListener(handler));
            });
        }

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
        {
            return FromEvent(slider.onValueChanged, () => slider.value);
        }
    }
}
