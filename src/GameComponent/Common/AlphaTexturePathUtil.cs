/*
 * Maps a texture asset path to its companion alpha texture path: the same directory plus an alpha
 * subdirectory, the same base name plus a postfix, and a .png extension.
 * GetDefaultAlphaTextureAssetPath uses IsDefaultAlphaTextureAssetPath to reject paths that already
 * point into such a subdirectory. It returns an empty string whenever there is no distinct
 * companion path.
 */
using System.IO;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// アルファチャンネルテクスチャのパスを扱うUtility。
    /// <para>
    /// プロジェクトでアルファつきテクスチャを使う流儀を定義したものです。
    /// </para>
    /// </summary>
    public static class AlphaTexturePathUtil
    {
        //--------------------------------------------------
        // プロジェクトの運用にあわせて調整して使ってください
        //--------------------------------------------------
        public static readonly string DefaultAlphaTexNamePostifx = string.Empty;
        public static readonly string DefaultAlphaTexSubDirectoryName = "_alpha";
        public static readonly string PackingTagPostfix = "_alpha";
        public static readonly string DefaultAlphaTexPNGExtension = ".png";
        //--------------------------------------------------

        public static string GetDefaultAlphaTextureAssetPath(string sourceTextureAssetPath)
        {
            if (string.IsNullOrEmpty(sourceTextureAssetPath))
            {
                // source属性が無い 
                return string.Empty;
            }

            if (IsDefaultAlphaTextureAssetPath(sourceTextureAssetPath))
            {
                // これはdefaultアルファテクスチャです
                return string.Empty;
            }

            // Backslashes become slashes so that the built path and the EndsWith check behave the
            // same for Windows-style paths.
            var dirName = Path.GetDirectoryName(sourceTextureAssetPath).Replace('\\', '/');
            var fileName = Path.GetFileNameWithoutExtension(sourceTextureAssetPath);
            var extName = Path.GetExtension(sourceTextureAssetPath);

            // A path with no directory gets no leading separator. Example: ui/icon.jpg becomes
            // ui/_alpha/icon, then the name postfix, then .png.
            var path = string.IsNullOrEmpty(dirName) ? string.Empty : dirName + "/";
            if (!string.IsNullOrEmpty(DefaultAlphaTexSubDirectoryName))
            {
                path += DefaultAlphaTexSubDirectoryName + "/";
            }
            path += fileName + DefaultAlphaTexNamePostifx;
            // A source with no extension gets no extension added.
            if (!string.IsNullOrEmpty(extName))
            {
                // 拡張子必ずPNG
                path += DefaultAlphaTexPNGExtension;
            }

            // Prevents returning the input itself as its own alpha texture.
            if (path == sourceTextureAssetPath)
            {
                return string.Empty;
            }

            return path;
        }

        /// <summary>
        /// ディレクトリ名がアルファテクスチャ用サブディレクトリ名で終わることをヒントにして判定しています
        /// </summary>
        public static bool IsDefaultAlphaTextureAssetPath(string path)
        {
            var dirName = Path.GetDirectoryName(path).Replace('\\', '/');
            // The slash prefix makes the match a whole directory name: ui/_alpha passes, but
            // ui/my_alpha does not, and neither does a bare _alpha directory with no parent.
            if (!dirName.EndsWith("/" + DefaultAlphaTexSubDirectoryName))
            {
                return false;
            }
            var fileName = Path.GetFileNameWithoutExtension(path);
            if (!fileName.EndsWith(DefaultAlphaTexNamePostifx))
            {
                return false;
            }
            return true;
        }
    }
}
