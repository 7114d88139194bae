/*
 * Shared palette of Unity colors, with Hex, Alliance and FieldCardBrightFrame nested inside
 * GameColor, so callers write names such as GameColor.Alliance.Olympus or GameColor.Hex.Red.
 * Channels written as n / 255f turn 0–255 values into Unity's 0–1 range, and the three-argument
 * Color constructor leaves alpha at 1. Every field is public static and mutable, so assigning one
 * changes it for all callers. That includes the Hex strings, which are built from these fields on
 * each read.
 */
using UnityEngine;

namespace Mana.GameComponent.Common {
	public class GameColor{
		public static Color Normal = Color.white;

		public static Color White = Color.white;
		public static Color Black = new Color(4f / 255f, 8f / 255f, 37f / 255f);
		public static Color Gray = Color.gray;
		public static Color Red = new Color(1f, 0.2f, 0.2f);
		public static Color Green = Color.green;
		public static Color Blue = new Color(28f / 255f, 80f / 255f, 139f / 255f);
		/// <summary>
		/// The green channel divides an int by 255f, which is still float division, so all three
		/// channels end up in 0–1.
		/// </summary>
		public static Color Yellow = new Color(215f / 255f, 198 / 255f, 3f / 255f);
		public static Color VividYellow = new Color(1f, 1f, 0.40f);
		public static Color YellowGreen = new Color(92f / 255f, 1f, 161f / 255f);
		public static Color LightGreen = new Color(148 / 255f, 1f, 226 / 255f);
		public static Color Cyan = Color.cyan;
		public static Color Magenta = Color.magenta;
		public static Color Orange = new Color(1f,0.5019608f,0);
		public static Color LightGray = new Color(0.7529412f,0.7529412f,0.7529412f);
		public static Color DarkGray = new Color(0.2509804f,0.2509804f,0.2509804f);
		public static Color Gold = new Color(1,0.7764706f,0.2196078f);
        public static Color Brown = new Color(0.54901963f, 0.39215687f, 0.15294118f);

      /// <summary>
      /// Returns a copy with only alpha replaced; Color is a struct, so the argument is not
      /// modified. For example, Red with alpha 0.5 gives (1, 0.2, 0.2, 0.5).
      /// </summary>
      public static Color GetColorWithAlpha(Color color, float alpha){
        return new Color(color.r, color.g, color.b, alpha);
      }

        /// <summary>
        /// Each property calls ColorUtil.GetHex on the matching GameColor field every time it is
        /// read, so the string follows any later change to that field; only the colors listed here
        /// have a hex form.
        /// </summary>
        public class Hex
        {
            public static string Normal { get { return ColorUtil.GetHex(GameColor.Normal); } }

            public static string White { get { return ColorUtil.GetHex(GameColor.White); } }

            public static string Black { get { return ColorUtil.GetHex(GameColor.Black); } }

            public static string Gray { get { return ColorUtil.GetHex(GameColor.Gray); } }

            public static string Red { get { return ColorUtil.GetHex(GameColor.Red); } }

            public static string Green { get { return ColorUtil.GetHex(GameColor.Green); } }

            public static string Blue { get { return ColorUtil.GetHex(GameColor.Blue); } }

            public static string Yellow { get { return ColorUtil.GetHex(GameColor.Yellow); } }

            public static string Cyan { get { return ColorUtil.GetHex(GameColor.Cyan); } }

            public static string Magenta { get { return ColorUtil.GetHex(GameColor.Magenta); } }

            public static string Orange { get { return ColorUtil.GetHex(GameColor.Orange); } }

            public static string LightGray { get { return ColorUtil.GetHex(GameColor.LightGray); } }

            public static string Gold { get { return ColorUtil.GetHex(GameColor.Gold); } }

            public static string Brown { get { return ColorUtil.GetHex(GameColor.Brown); } }
        }
      
       /// <summary>
       /// Seven alliance colors, each paired with a _Gradient variant that is brighter in every
       /// channel, for example Olympus (42, 55, 120) and Olympus_Gradient (57, 74, 159) out of 255.
       /// </summary>
       public class Alliance{
        public static Color Olympus = new Color(42f / 255f, 55f / 255f, 120f / 255f);
        public static Color Luxor = new Color(149f / 255f, 104f / 255f, 26f / 255f);
        public static Color Asgard = new Color(183f / 255f, 187f / 255f, 187f / 255f);
        public static Color Yamato = new Color(153f / 255f,77f / 255f,92f /255f);
        public static Color Angels = new Color(78f / 255f,123f / 255f,84f / 255f);
        public static Color Titans = new Color(115f / 255f,67f / 255f,116f / 255f);
        public static Color Neutral = new Color(56f / 255f,108f / 255f,129f / 255f);
         
        public static Color Olympus_Gradient = new Color(57f / 255f,74f / 255f,159f / 255f);
        public static Color Luxor_Gradient = new Color(218f / 255f, 155f / 255f, 44f / 255f);
        public static Color Asgard_Gradient = new Color(210f / 255f, 213f / 255f,213f / 255f);
        public static Color Yamato_Gradient = new Color(181f / 255f,90f / 255f,108f /255f);
        public static Color Angels_Gradient = new Color(122f / 255f,194f / 255f,132f / 255f);
        public static Color Titans_Gradient = new Color(147f / 255f,86f / 255f,148f / 255f);
        public static Color Neutral_Gradient = new Color(82f / 255f,154f / 255f,183f / 255f);
        
        
      }
    /// <summary>
    /// Frame colors for field cards; several names repeat GameColor's but the values differ, for
    /// example Blue here is (50, 68, 249) out of 255 while GameColor.Blue is (28, 80, 139).
    /// </summary>
    public class FieldCardBrightFrame{
        public static Color Blue = new Color(50f / 255f, 68f / 255f, 249f / 255f);
        public static Color Green = new Color(60f / 255f,190f / 255f, 54f / 255);
        public static Color YellowGreen =  new Color(206f / 255f,245f / 255f,117f / 255f);
        public static Color Red =   new Color(213f / 255f,49f / 255f,49f / 255f);
        public static Color Orange = new Color(1f,153f / 255f,0);
        public static Color White = new Color(249f / 255f,233f / 255f,1f);
    }
    }
}
