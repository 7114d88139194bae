/*
 * Keeps a process-wide, reference-counted pairing from a base Texture2D to an alpha Texture2D,
 * keyed by the base texture's instance id. UpdateSharedAlphaTexture registers a pair or adds a
 * reference to it. RefSharedAlphaTexture returns the stored alpha texture and adds a reference.
 * UnrefSharedAlphaTexture drops one reference and removes the entry once the count reaches zero.
 * Outside play mode the two query methods and RefSharedAlphaTexture give false or null. For
 * example, Update(A, X) twice gives a count of 2, Ref(A) returns X and raises it to 3, and three
 * Unref(X) calls remove the entry.
 */
using System.Collections.Generic;

using UnityEngine;
using System;

namespace Mana.GameComponent.Common
{

    public static class SharedAlphaTexture
    {
        [NonSerialized]
        static Dictionary<int/*base texture instance id*/, SharedAlphaTextureInfo> s_sharedAlphaTexture = new Dictionary<int, SharedAlphaTextureInfo>();


        /* public members */

        public static bool DoseExistBaseAndAlphaTexPair(Texture2D _baseTexture)
        {
            if (!Application.isPlaying)
                return false;
            if (_baseTexture == null)
                return false;

            int texID = _baseTexture.GetInstanceID();
            return s_sharedAlphaTexture.ContainsKey(texID);
        }

        /// <summary>
        /// Gives true only when the base is registered with exactly this alpha texture. A null base
        /// matches only a null alpha, and an unregistered base gives false.
        /// </summary>
        public static bool IsValidBaseAndAlphaTexPair(Texture2D _baseTexture, Texture2D alphaTexture)
        {
            if (!Application.isPlaying)
                return false;

            if (_baseTexture == null)
                return (alphaTexture == null);

            int texID = _baseTexture.GetInstanceID();
            if (s_sharedAlphaTexture.ContainsKey(texID))
            {
                SharedAlphaTextureInfo value = s_sharedAlphaTexture[texID];
                return (value.alphaTexture == alphaTexture);
            }
            return false;
        }

        public static Texture2D RefSharedAlphaTexture(Texture2D _baseTexture)
        {
            if (!Application.isPlaying)
                return null;
            if (_baseTexture == null)
                return null;

            int texID = _baseTexture.GetInstanceID();
            if (s_sharedAlphaTexture.ContainsKey(texID))
            {
                SharedAlphaTextureInfo value = s_sharedAlphaTexture[texID];
                // Returning the alpha texture counts as a reference, so each non-null result needs
                // a matching UnrefSharedAlphaTexture.
                value.refCount++;
                return value.alphaTexture;
            }
            return null;
        }

        public static void UnrefSharedAlphaTexture(Texture2D alphaTexture)
        {
            if (alphaTexture == null)
                return;

            int texIDToDelete = 0;

            // The search goes by alpha texture rather than by base id, so the scan is linear, and
            // only the first entry holding this alpha texture is decremented.
            foreach (int key in s_sharedAlphaTexture.Keys)
            {
                SharedAlphaTextureInfo value = s_sharedAlphaTexture[key];
                if (value == null)
                    continue;

                if (value.alphaTexture == alphaTexture)
                {
                    value.refCount--;

                    // The key is only recorded here, because removing from a Dictionary while
                    // enumerating it throws; removal happens after the loop.
                    if (value.refCount <= 0)
                        texIDToDelete = key;
                    break;
                }
            }

            // remove
            if (texIDToDelete != 0)
                s_sharedAlphaTexture.Remove(texIDToDelete);
        }

        public static void UpdateSharedAlphaTexture(Texture2D _baseTexture, Texture2D _alphaTexture)
        {
            if (_baseTexture == null || _alphaTexture == null)
                return;

            // create or increment 
            int texID = _baseTexture.GetInstanceID();
            if (s_sharedAlphaTexture.ContainsKey(texID))
            {
                SharedAlphaTextureInfo value = s_sharedAlphaTexture[texID];
                // The same pair adds a reference. A different alpha texture replaces the old one
                // and restarts the count at 1, which discards references taken on the old texture.
                if (value.alphaTexture == _alphaTexture)
                {
                    value.refCount++;
                }
                else
                {
                    // found! but to different alphaTexture
                    value.refCount = 1;
                    value.alphaTexture = _alphaTexture;
                }
            }
            else
            {
                // create
                SharedAlphaTextureInfo newInfo = new SharedAlphaTextureInfo();
                newInfo.refCount = 1;
                newInfo.alphaTexture = _alphaTexture;

                s_sharedAlphaTexture.Add(texID, newInfo);
            }
        }


        /* private class */

        class SharedAlphaTextureInfo
        {
            /// <summary>
            /// The methods change refCount through the reference read from the dictionary, so this
            /// must stay a class; a struct copy would not write the change back.
            /// </summary>
            public int refCount;
            public Texture2D alphaTexture;
        }
    }
}
