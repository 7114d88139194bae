/*
 * Stores assets by path in a single dictionary, with lookup, removal and clearing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Resource
{
    public class Cache : ICache
    {
        private Dictionary<string, object> _cache;

        public Cache()
        {
            _cache = new Dictionary<string, object>();
        }

        /// <summary>
        /// The first asset stored for a path wins; later calls with the same path are ignored.
        /// </summary>
        public void Set<T>(string path, T asset) where T : UnityEngine.Object
        {
            if (!_cache.ContainsKey(path))
            {
                _cache.Add(path, asset);
            }
        }

        /// <summary>
        /// Returns null for an unknown path; if the stored asset is not a T, the cast throws
        /// InvalidCastException.
        /// </summary>
        public T Get<T>(string path) where T : UnityEngine.Object
        {
            if (!_cache.ContainsKey(path))
            {
                return null;
            }
            return (T)_cache[path];
        }

        public void Remove(string path)
        {
            _cache.Remove(path);
        }

        public void Clear()
        {
            _cache.Clear();
        }
    }
}
