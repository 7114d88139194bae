// Stand-in for the WebP decoder plugin (unity-webp, not rebuilt: no pixels are decoded): the image size is read from the WebP header and a blank texture of that size is made; data that is not WebP fails.
using UnityEngine;

namespace WebP
{
    public enum Error
    {
        Success,
        InvalidHeader,
        DecodingError
    }

    public delegate void ScalingFunction(ref int width, ref int height);

    public static class Texture2DExt
    {
        public static ScalingFunction ScaleBy(float scale)
        {
            return (ref int width, ref int height) =>
            {
                width = (int)(width * scale);
                height = (int)(height * scale);
            };
        }

        public static Texture2D CreateTexture2DFromWebP(byte[] data, bool lMipmaps, bool lLinear, out Error lError, ScalingFunction scalingFunction = null)
        {
            int width;
            int height;
            if (!_ReadSize(data, out width, out height))
            {
                lError = data != null && data.Length >= 12 && _Is(data, 0, "RIFF") && _Is(data, 8, "WEBP") ? Error.DecodingError : Error.InvalidHeader;
                return null;
            }
            if (scalingFunction != null)
            {
                scalingFunction(ref width, ref height);
            }
            lError = Error.Success;
            // Only the header is read, so data that is cut short or damaged after its first
            // chunk's size fields still gives Success and a texture here, where the plugin, which
            // decodes the whole image, fails.
            return new Texture2D(width, height, TextureFormat.RGBA32, lMipmaps, lLinear);
        }

        private static bool _Is(byte[] d, int at, string tag)
        {
            for (int i = 0; i < 4; i++)
            {
                if (d[at + i] != tag[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Size from the first chunk: VP8X canvas, VP8L bitstream header or VP8 frame header.</summary>
        private static bool _ReadSize(byte[] d, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (d == null || d.Length < 30 || !_Is(d, 0, "RIFF") || !_Is(d, 8, "WEBP"))
            {
                return false;
            }
            if (_Is(d, 12, "VP8X"))
            {
                width = 1 + (d[24] | d[25] << 8 | d[26] << 16);
                height = 1 + (d[27] | d[28] << 8 | d[29] << 16);
            }
            else if (_Is(d, 12, "VP8L") && d[20] == 0x2f)
            {
                int bits = d[21] | d[22] << 8 | d[23] << 16 | d[24] << 24;
                width = 1 + (bits & 0x3fff);
                height = 1 + ((bits >> 14) & 0x3fff);
            }
            else if (_Is(d, 12, "VP8 ") && d[23] == 0x9d && d[24] == 0x01 && d[25] == 0x2a)
            {
                width = (d[26] | d[27] << 8) & 0x3fff;
                height = (d[28] | d[29] << 8) & 0x3fff;
            }
            return width > 0 && height > 0;
        }
    }
}
