/*
 * Scales debug GUI sizes and rects from a 640x1136 portrait design resolution to the current
 * screen, using one factor fixed at construction.
 */
using UnityEngine;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class GUIScaler
	{
		#region Data

		private const int DefaultBaseWidth = 640;
		private const int DefaultBaseHeight = 1136;
		
		private float _scaleAspect;

		#endregion

		#region Public Method

		public GUIScaler()
			: this( DefaultBaseWidth, DefaultBaseHeight )
		{
		}

		public GUIScaler( int baseWidth, int baseHeight )
		{
			// Only LandscapeLeft swaps the base width and height; every other orientation uses
			// them as given.
			bool isLandscape = Screen.orientation == ScreenOrientation.LandscapeLeft;

			// 想定している解像度のアスペクト比
			float baseWidthTmp = isLandscape ? baseHeight : baseWidth;
			float baseHeightTmp = isLandscape ? baseWidth : baseHeight;
			float baseAspect = ( float )baseWidthTmp / ( float )baseHeightTmp;

			// 実際のデバイスの解像度のアスペクト比
			float screenAspect = ( float )Screen.width / ( float )Screen.height;

			float scaleAspect = screenAspect / baseAspect;

			// A screen narrower than the base aspect scales by width, otherwise by height, so the
			// whole base area fits; for example, 1080x1920 portrait gives 1080/640 = 1.6875.
			if ( 1.0f > scaleAspect )
			{
				_scaleAspect = ( Screen.width / baseWidthTmp );
			}
			else
			{
				_scaleAspect = ( Screen.height / baseHeightTmp );
			}
		}

		public float Convert( float size )
		{
			return size * _scaleAspect;
		}

		public Rect Convert( Rect rect )
		{
			float x = Convert( rect.x );
			float y = Convert( rect.y );
			float width = Convert( rect.size.x );
			float height = Convert( rect.size.y );
			return new Rect( x, y, width, height );
		}

		#endregion
	}
}
