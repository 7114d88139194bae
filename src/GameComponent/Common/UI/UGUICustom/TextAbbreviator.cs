using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	/// <summary>
	/// Puts a string into a Text and, when it is wider than the Text's rect, cuts characters from
	/// its end and adds the suffix until it fits.
	/// </summary>
	public class TextAbbreviator
	{
		private Text _text;
		private string _suffix;

		public void Initialize(Text text, string suffix)
		{
			_text = text;
			_suffix = suffix ?? string.Empty;
		}

		public void SetText(string value)
		{
			value = value ?? string.Empty;
			_text.text = value;
			float width = _text.rectTransform.rect.width;
			if (width <= 0f || _text.preferredWidth <= width)
			{
				return;
			}
			for (int length = value.Length - 1; length > 0; --length)
			{
				_text.text = value.Substring(0, length) + _suffix;
				if (_text.preferredWidth <= width)
				{
					return;
				}
			}
			_text.text = _suffix;
		}
	}
}
