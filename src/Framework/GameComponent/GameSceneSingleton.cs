/*
 * Keeps a single component of type T in a static field, created only through CreateInstance, which
 * makes a new GameObject named after T, adds T to it and runs OnCreated. The IDisposable it
 * returns is the instance itself. Disposing it, or destroying the component, runs OnDisposed and
 * clears the field, so a later CreateInstance can succeed.
 */
using Mana.GameComponent;
using static Mana.Model.Config;
using System;
using UnityEngine;

namespace Mana.Framework.GameComponent
{
    public abstract class GameSceneSingleton<T> : GameBehaviour, IDisposable where T : GameSceneSingleton<T>
    {
        public static T Instance
        {
            get
            {
                MANA_ASSERT.IsNotNull(_instance, ErrorCode.IS_NOT_NULL, "シングルトンインスタンスが作成されていません: {0}", typeof(T).Name);
                return _instance;
            }
        }

        private static T _instance = null;

        public static IDisposable CreateInstance()
        {
            // A second call asserts and returns an empty disposable, leaving the existing instance
            // in place.
            if (_instance != null)
            {
                MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "既にシングルトンインスタンスが作成されています。");
                return UniRx.Disposable.Empty;
            }

            GameObject go = new GameObject(typeof(T).Name);
            _instance = go.AddComponent<T>();
            _instance.OnCreated();

            return _instance;
        }

        /// <summary>
        /// XmlGameObjectHolderのObjectLifeCycle経由で明示的にオブジェクト破棄以外禁止
        /// </summary>
        private void _DeleteInstance()
        {
            // Destroy later triggers OnDestroy, which calls Dispose again. By then the field is
            // null, so this guard keeps OnDisposed from running twice.
            if (_instance == null)
            {
                return;
            }

            _instance.OnDisposed();
            GameObject.Destroy(_instance);
            _instance = null;
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// シーン変更による外部的に破壊された場合の考慮
        /// </summary>
        public void Dispose()
        {
            _DeleteInstance();
        }

        private void OnDestroy()
        {
            Dispose();
        }

        protected virtual void OnCreated() { }
        protected virtual void OnDisposed() { }
    }
}
