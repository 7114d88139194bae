using UnityEngine;

namespace TeldaRel
{
    /// <summary>
    /// One instance for the whole game: the first access finds the one in the scene or creates it on
    /// a new GameObject named after T, which survives scene changes.
    /// </summary>
    public abstract class Singleton<T> : GameBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = UnityEngine.Object.FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        UnityEngine.Object.DontDestroyOnLoad(go);
                        _instance = go.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        public static bool IsInstanceExist
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// A second instance destroys itself and the first stays.
        /// </summary>
        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = (T)this;
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
