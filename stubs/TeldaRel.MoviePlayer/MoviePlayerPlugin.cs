// Stand-in for the TeldaRel movie player plugin (native full-screen movies, not rebuilt: nothing is shown): a movie "plays" for a frame, then its end callback message reaches the named GameObject.
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace TeldaRel.MoviePlayer
{
    public static class MovieSetting
    {
        public static string MovieFileBasePath = System.IO.Path.Combine(Application.persistentDataPath, "Movie");
    }

    public static class MoviePlayerPlugin
    {
        public static string PlayingPath { get; private set; }
        public static bool IsPaused { get; private set; }

        public static void DisplayFullScreenMovie(string path, string gameObjectName, string callbackMethodName, float volume)
        {
            PlayingPath = path;
            MainThreadDispatcher.StartCoroutine(_PlayToEnd(path, gameObjectName, callbackMethodName));
        }

        private static IEnumerator _PlayToEnd(string path, string gameObjectName, string callbackMethodName)
        {
            do
            {
                yield return null;
            }
            while (IsPaused);
            if (PlayingPath != path)
            {
                yield break;
            }
            PlayingPath = null;
            GameObject target = GameObject.Find(gameObjectName);
            if (target != null)
            {
                target.SendMessage(callbackMethodName, path, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static void RemoveMovie()
        {
            PlayingPath = null;
        }

        public static void OnPause()
        {
            IsPaused = true;
        }

        public static void OnResume()
        {
            IsPaused = false;
        }
    }

    public class DefaultCheckSumAccessor
    {
    }

    /// <summary>Movie files stay in the asset bundles here; nothing is extracted to storage.</summary>
    public static class MovieFileProvider
    {
        public static IObservable<bool> IsSaveFilesFromAssetBundleRequired(string rootDirectory, DefaultCheckSumAccessor checkSumAccessor)
        {
            return Observable.Return(false);
        }

        public static IObservable<Unit> SaveFilesFromAssetBundle(string rootDirectory, DefaultCheckSumAccessor checkSumAccessor)
        {
            return Observable.ReturnUnit();
        }
    }
}
