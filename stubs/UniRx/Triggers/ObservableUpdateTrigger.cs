// Stand-in for UniRx.Triggers.ObservableUpdateTrigger and UpdateAsObservable (UniRx library): a stream of the
// Update calls of a game object, completed when it is destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        private Subject<Unit> _update;
        private bool _destroyed;

        private void Update()
        {
            if (_update != null)
            {
                _update.OnNext(Unit.Default);
            }
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            if (_destroyed)
            {
                return Observable.Empty<Unit>();
            }
            return _update ?? (_update = new Subject<Unit>());
        }

        private void OnDestroy()
        {
            _destroyed = true;
            if (_update != null)
            {
                _update.OnCompleted();
            }
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null)
            {
                return Observable.Empty<Unit>();
            }
            ObservableUpdateTrigger trigger = component.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<ObservableUpdateTrigger>();
            }
            return trigger.UpdateAsObservable();
        }
    }
}
