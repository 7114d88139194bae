/*
 * PatternButton that lets callers swap the sprites of its back, disabled, normal, pressed and
 * header/footer images at run time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Common.UI
{
	using UnityEngine.UI;

	public class Pattern05Button : PatternButton
	{
		/// <summary>
		/// Image references are assigned in the inspector, and each Update method replaces one
		/// image's sprite.
		/// </summary>
		[SerializeField]
		private Image _backImage;

		[SerializeField]
		private Image _disabledImage;

		[SerializeField]
		private Image _normalImage;

		[SerializeField]
		private Image _pressedImage;

		[SerializeField]
		private Image[] _headerAndFooterImages;



		public void UpdateBackSprite(Sprite sprite)
		{
			_backImage.sprite = sprite;
		}

		public void UpdateDisabledSprite(Sprite sprite)
		{
			_disabledImage.sprite = sprite;
		}

		public void UpdateNormalSprite(Sprite sprite)
		{
			_normalImage.sprite = sprite;
		}

		public void UpdatePressedSprite(Sprite sprite)
		{
			_pressedImage.sprite = sprite;
		}

		public void UpdateHeaderAndFooterSprites(Sprite sprite)
		{
			// Applies the same sprite to every header and footer image; an empty array changes
			// nothing.
			for (int index = 0; index < _headerAndFooterImages.Length; ++index)
			{
				_headerAndFooterImages[index].sprite = sprite;
			}
		}
	}
}
