/*
 * Builds a Texture2D from PNG bytes. The texture is sized from the big-endian width and height
 * fields of the PNG IHDR header, then the full data is passed to Unity's LoadImage. Instances come
 * only from GetLoader, because the constructor is private.
 */
namespace Mana.Framework.UI.TextureLoader
{
    using System;
    using UnityEngine;

    public class PngTextureLoader : ITextureLoader
    {
        /// <summary>
        /// After the 8-byte PNG signature and the IHDR chunk's 4-byte length and 4-byte type, IHDR
        /// data begins with width at offset 16 and height at offset 20. Input shorter than 24 bytes
        /// throws IndexOutOfRangeException.
        /// </summary>
        const int WidthStartIndex = 16;
        const int HeightStartIndex = 20;

        private PngTextureLoader()
        {
        }

        public static ITextureLoader GetLoader()
        {
            return new PngTextureLoader();
        }

        public Texture2D LoadTexture(byte[] bytes)
        {
            byte[] widthBytes = new byte[4];
            byte[] heightBytes = new byte[4];

            // PNG stores these fields big-endian, so on a little-endian machine the bytes are
            // reversed before BitConverter reads them. For example, 00 00 01 00 reverses to 00 01
            // 00 00, which reads as 256.
            if (BitConverter.IsLittleEndian)
            {
                for (int i = 0; i < 4; i++)
                {
                    widthBytes[i] = bytes[WidthStartIndex + (3 - i)];
                    heightBytes[i] = bytes[HeightStartIndex + (3 - i)];
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    widthBytes[i] = bytes[WidthStartIndex + i];
                    heightBytes[i] = bytes[HeightStartIndex + i];
                }
            }
            var width = BitConverter.ToInt32(widthBytes, 0);
            var height = BitConverter.ToInt32(heightBytes, 0);

            var textureSize = new Texture2D(width, height);
            textureSize.LoadImage(bytes);

            return textureSize;
        }
    }
}
