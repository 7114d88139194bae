/*
 * Path-keyed store of Unity assets: set, get by type, remove one path, or clear all.
 */
using System;
using UnityEngine;

namespace Mana.Resource
{
    public interface ICache
    {
        void Set<T>(string path, T asset) where T : UnityEngine.Object;

        T Get<T>(string path) where T : UnityEngine.Object;

        void Remove(string path);

        void Clear();
    }
}
