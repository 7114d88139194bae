/*
 * Toggle-style button that shows a check mark and tints its image for on or off, and reports
 * clicks through onClicked.
 */
namespace Mana.GameComponent.Common.UI
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class SNSToggleButton : GameBehaviour
	{
		[SerializeField]
		private GameObject _checkImage;

		[SerializeField]
		private Image _buttonImage;

		[SerializeField]
		private Color _toggleOnColor = GameColor.GetColorWithAlpha(GameColor.YellowGreen, 0.5f);

		[SerializeField]
		private Color _toggleOffColor = GameColor.GetColorWithAlpha(GameColor.White, 0.5f);

		private bool _isOn = false;

		/// <summary>
		/// Starts as a no-op, so OnClickButton can invoke it with no subscriber.
		/// </summary>
		public Action<bool> onClicked = (a) => { };


		public void OnClickButton()
		{
			onClicked(_isOn);
		}

		public void SetButton(bool on)
		{
			// Either visual may be left unassigned, and each one is updated only if it is present.
			if (_checkImage != null)
			{
				_checkImage.SetActive(on);
			}

			if (_buttonImage != null)
			{
				_buttonImage.color = _GetColor(on);
			}
		}

		private Color _GetColor(bool isOn)
		{
			if (isOn)
			{
				return _toggleOnColor;
			}
			else
			{
				return _toggleOffColor;
			}
		}
	}
}
