using System;
using UnityEngine;

namespace Mana.Framework.GameComponent
{
    /// <summary>
    /// A manager that lives for the whole game: the first Instance (or CreateInstance) builds a GameObject
    /// named after T that survives scene changes, adds T and calls OnCreated. Disposing destroys it.
    /// </summary>
    public abstract class GameSingleton<T> : Mana.GameComponent.GameBehaviour, IDisposable where T : GameSingleton<T>
    {
        private static T _instance = null;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    CreateInstance();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Creates the instance when there is none; returns the instance (to dispose of it).
        /// </summary>
        public static IDisposable CreateInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
                _instance.OnCreated();
            }
            return _instance;
        }

        public void Dispose()
        {
            if (_instance != this)
            {
                return;
            }
            _instance = null;
            OnDisposed();
            UnityEngine.Object.Destroy(gameObject);
        }

        protected virtual void OnDestroy()
        {
            Dispose();
        }

        protected virtual void OnCreated() { }
        protected virtual void OnDisposed() { }
    }
}
