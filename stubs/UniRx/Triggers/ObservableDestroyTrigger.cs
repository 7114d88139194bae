// Stand-in for UniRx.Triggers.ObservableDestroyTrigger (UniRx library): disposes what was added to it when its
// game object is destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly CompositeDisposable _disposablesOnDestroy = new CompositeDisposable();

        public bool IsCalledOnDestroy { get; private set; }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (IsCalledOnDestroy)
            {
                disposable.Dispose();
                return;
            }
            _disposablesOnDestroy.Add(disposable);
        }

        private void OnDestroy()
        {
            if (!IsCalledOnDestroy)
            {
                IsCalledOnDestroy = true;
                _disposablesOnDestroy.Dispose();
            }
        }
    }
}
