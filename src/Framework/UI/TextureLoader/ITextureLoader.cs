/*
 * Turns a raw byte array into a Unity Texture2D through one method.
 */
using UnityEngine;

namespace Mana.Framework.UI.TextureLoader
{
    public interface ITextureLoader
    {
        Texture2D LoadTexture(byte[] bytes);
    }
}
