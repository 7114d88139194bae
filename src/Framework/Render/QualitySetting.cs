/*
 * Three fixed presets each pair a target DPI with a frame rate. CurrentSetting starts at the
 * middle preset, and ApplyCurrentSetting pushes it to ScreenDevice.
 */
namespace Mana.Framework.Render
{
	public class QualitySetting
	{
		#region Fields
		private QualitySetting(float dpi, int fps) {
			Dpi = dpi;
			Fps = fps;
		}

		static QualitySetting() {
			SettingHigh = new QualitySetting(330, 60);
			SettingMiddle = new QualitySetting(330, 30);
			SettingLow = new QualitySetting(220, 20);

			CurrentSetting = SettingMiddle;
		}
		#endregion

		#region Public Properties
		public static readonly QualitySetting SettingHigh;
		public static readonly QualitySetting SettingMiddle;
		public static readonly QualitySetting SettingLow;

		public float Dpi { get; private set; }
		public int Fps { get; private set; }

		public static QualitySetting CurrentSetting { get; set; }
		#endregion

		/// <summary>
		/// Order matters here: ApplyFps reuses the width and height that ApplyDpi has just stored.
		/// </summary>
		public static void ApplyCurrentSetting() {
			ScreenDevice.ApplyDpi(CurrentSetting.Dpi);
			ScreenDevice.ApplyFps(CurrentSetting.Fps);
		}
	}
}
