/*
 * Loads Unity assets by path, either returning them directly or as observables; only LoadAsync
 * accepts an optional asset-bundle loading context, and that context defaults to null.
 */
using TeldaRel.AssetBundle;
using UniRx;
using UnityEngine;

namespace Mana.Resource
{
    public interface ILoader
    {
        T Load<T>(string path) where T : UnityEngine.Object;

        IObservable<T> LoadAsync<T>(string path, AssetBundleLoader.LoadingContext context = null) where T : UnityEngine.Object;

        T LoadFromLocal<T>(string path) where T : UnityEngine.Object;

        IObservable<T> LoadAsyncFromLocal<T>(string path) where T : UnityEngine.Object;

        T[] LoadAllFromLocal<T>(string path) where T : UnityEngine.Object;
    }
}
