/*
 * Loads assets either through AssetBundleLoader or from Unity's Resources, each with a synchronous
 * and an observable variant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TeldaRel;
using TeldaRel.AssetBundle;
using TeldaRel.Reactive.Core;
using UniRx;
using UnityEngine;

namespace Mana.Resource
{
    public class Loader : ILoader
    {
        public T Load<T>(string path) where T : UnityEngine.Object
        {
            return AssetBundleLoader.Load<T>(path);
        }

        public IObservable<T> LoadAsync<T>(string path, AssetBundleLoader.LoadingContext context = null) where T : UnityEngine.Object
        {
            // NotFound and ResponseError failures are passed to CatchIf with a handler that
            // returns a single null value, so callers get null for them; other errors go to the
            // subscriber.
            return AssetBundleLoader.LoadAsync<T>(path, context)
                .CatchIf((TeldaRelException e) => e.ErrorType ==  TeldaRelErrorType.NotFound || e.ErrorType == TeldaRelErrorType.ResponseError, (e) => Observable.Return<T>(null));
        }

        public T LoadFromLocal<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        public IObservable<T> LoadAsyncFromLocal<T>(string path) where T : UnityEngine.Object
        {
            // Wraps a coroutine that sends the loaded asset, which can be null, and then
            // completes.
            return  Observable.FromCoroutine<T>((observer) => _LoadAsyncFromLocal(observer, path));
        }

        private IEnumerator _LoadAsyncFromLocal<T>(IObserver<T> observer, string path) where T : UnityEngine.Object
        {
            var request = Resources.LoadAsync<T>(path);
            if (!request.isDone)
            {
                yield return null;
            }

            observer.OnNext((T) request.asset);
            observer.OnCompleted();
        }

        public T[] LoadAllFromLocal<T>(string path) where T : UnityEngine.Object
        {
            return Resources.LoadAll<T>(path);
        }
    }
}
