using UnityEngine;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// Unity際の色扱いのUtil
    /// </summary>
    public class ColorUtil
    {
        /// <summary>
        /// Hexに変換したstringを返却
        /// </summary>
        /// <returns>Hex文字列</returns>
        /// <param name="color">変換する色</param>
        public static string GetHex(Color color)
        {
            // Output is RRGGBBAA; each channel is truncated, so 0.5 gives 127, hex 7F. Values
            // outside 0..1 give wrong widths or negatives.
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}",
                (int)(255 * color.r),
                (int)(255 * color.g),
                (int)(255 * color.b),
                (int)(255 * color.a)
            );
        }

        /// <summary>
        /// RGBの取りうる最低値から取りうる最大値で指定した色を返却
        /// </summary>
        /// <returns>RGB指定の色</returns>
        /// <param name="r">取りうる最低値から取りうる最大値で指定したR色</param>
        /// <param name="g">取りうる最低値から取りうる最大値で指定したG色</param>
        /// <param name="b">取りうる最低値から取りうる最大値で指定したB色</param>
        /// <param name="a">取りうる最低値から取りうる最大値で指定したA色</param>
        public static Color GetFloat(int r, int g, int b, int a = 255)
        {
            // Inputs are 0..255; for example 128 becomes about 0.502. Values outside that range
            // are not clamped.
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
