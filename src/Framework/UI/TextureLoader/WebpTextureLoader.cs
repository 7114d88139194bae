/*
 * Decodes WebP bytes into a Texture2D through the WebP plugin's Texture2DExt helper, returning
 * null instead of a texture whenever the decoder reports any error.
 */
namespace Mana.Framework.UI.TextureLoader
{
    using UnityEngine;
    using WebP;

    public class WebpTextureLoader : ITextureLoader
    {
        private WebpTextureLoader()
        {
        }

        public static ITextureLoader GetLoader()
        {
            return new WebpTextureLoader();
        }

        public Texture2D LoadTexture(byte[] bytes)
        {
            Error error;
            var decodedTexture = Texture2DExt.CreateTexture2DFromWebP(bytes, false, true, out error, Texture2DExt.ScaleBy(1));

            if (error != Error.Success)
            {
                return null;
            }
            return decodedTexture;
        }
    }
}
