/*
 * Tab that clears the touch guard when clicked and restyles itself whenever its on state changes:
 * the selected tab takes the disabled color, shows its arrow and description and disables its
 * pattern button, while an unselected tab does the reverse.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class PresentBoxTab : Tab
	{
		[SerializeField] private Color _normalColor;
		[SerializeField] private Color _disabledColor;
		[SerializeField] private Image _targetImage;
		[SerializeField] private GameObject _arrowImageObject;
		[SerializeField] private GameObject _descriptionGameObject;
		[SerializeField] private PatternButton _patternButton;
	
		public override void OnTabClick()
		{
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
			base.OnTabClick();
		}

		public void UpdateView()
		{
			if (IsOn)
			{
				_targetImage.color = _disabledColor;
			}
			else
			{
				_targetImage.color = _normalColor;
			}
		
			_arrowImageObject.SetActive(IsOn);
			_descriptionGameObject.SetActive(IsOn);
			_patternButton.SetButtonEnabled(!IsOn);
		}
	
		protected override void _OnValueChanged(Tab tab)
		{
			base._OnValueChanged(tab);
			UpdateView();
		}
	}
}
