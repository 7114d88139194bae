/*
 * Lowers the rendering resolution to a target DPI relative to the device's native DPI, and sets
 * the frame rate. The static constructor records the native size and DPI once. ApplyDpi scales
 * both axes by targetDpi / DeviceDpi, capped at 1, and stores the result, which ApplyFps then
 * passes back to Screen.SetResolution together with the frame rate.
 */
using UnityEngine;

namespace Mana.Framework.Render
{
	/// <summary>
	/// 解像度を下げて動作させるための基底処理クラス
	/// </summary>
	public static class ScreenDevice
	{
		#region デバイスデフォルト設定値
		public static readonly float DeviceDpi;
		public static readonly int DeviceWidth;
		public static readonly int DeviceHeight;

		const float _DEFAULT_DPI = 330f;
		const int _DEFAULT_FPS = 30;
		#endregion

		public static float CurrentDpi { get; private set;}
		public static int CurrentWidth { get; private set;}
		public static int CurrentHeight { get; private set;}

		#region Constructor
		static ScreenDevice() {
			DeviceDpi = Screen.dpi;
			DeviceWidth = Screen.width;
			DeviceHeight = Screen.height;

			CurrentDpi = DeviceDpi;
			CurrentWidth = DeviceWidth;
			CurrentHeight = DeviceHeight;
		}
		#endregion

		//! 最高設定
		public static void ApplyDefaultSetting() {
			ApplyDpi(_DEFAULT_DPI);
			ApplyFps(_DEFAULT_FPS);
		}
		public static void ApplyDpi(float targetDpi) {
			float calced = targetDpi / DeviceDpi;
			
			int origW = Screen.currentResolution.width;
			int origH = Screen.currentResolution.height;

			// 基本的にデバイス基準以上の解像度は適用しない
			if( calced >= 1.0f ) {
				Screen.SetResolution(DeviceWidth, DeviceHeight, true);
				CurrentDpi = DeviceDpi;
				CurrentWidth = DeviceWidth;
				CurrentHeight = DeviceHeight;

			} else {
				// Example: with a DeviceDpi of 440, a width of 1440 and a target of 330, the ratio
				// is 0.75 and the width is 1080; the int cast truncates any fraction.
				int w = CalcWidth(targetDpi);
				int h = CalcHeight(targetDpi);
				Screen.SetResolution(w, h, true);
				CurrentDpi = targetDpi;
				CurrentWidth = w;
				CurrentHeight = h;
			}

			int changedW = Screen.currentResolution.width;
			int changedH = Screen.currentResolution.height;

		}

		public static void ApplyFps(int targetFps) {
			// On a 60 Hz display, a vSyncCount of 1 gives 60 fps and 2 gives 30; any other rate
			// turns vSync off, leaving targetFrameRate as the only limit.
			if (targetFps == 60) {
				QualitySettings.vSyncCount = 1;
			} else if (targetFps == _DEFAULT_FPS){
				QualitySettings.vSyncCount = 2;
			} else {
				QualitySettings.vSyncCount = 0;
			}
			Screen.SetResolution(CurrentWidth, CurrentHeight, true, targetFps);	// 解像度と同時に設定しないと効かない
			Application.targetFrameRate = targetFps;
		}

		public static int CalcWidth(float dpi) {
			float ratio = dpi / DeviceDpi;
			ratio = Mathf.Min(ratio, 1f);
			return (int)(DeviceWidth * ratio);
		}

		public static int CalcHeight(float dpi) {
			float ratio = dpi / DeviceDpi;
			ratio = Mathf.Min(ratio, 1f);
			return (int)(DeviceHeight * ratio);
		}
	}
}
