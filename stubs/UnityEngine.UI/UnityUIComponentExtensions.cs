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

        /// <summary>The current value first, then each change (as UniRx does).</summary>
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return FromEvent(toggle.onValueChanged, () => toggle.isOn);
        }

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
        {
            return FromEvent(slider.onValueChanged, () => slider.value);
        }

        public static IObservable<float> OnValueChangedAsObservable(this Scrollbar scrollbar)
        {
            return FromEvent(scrollbar.onValueChanged, () => scrollbar.value);
        }

        public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
        {
            return FromEvent(inputField.onValueChanged, () => inputField.text);
        }
    }
}
