/*
 * PatternButton that holds an on/off state and plays the ToOn or ToOff animator state to match. It
 * notifies listeners only on clicks.
 */
namespace Mana.GameComponent.Common.UI
{
    using TeldaRel;
    using Mana.Framework.GameComponent;
    using Mana.GameComponent.Common.UI.TouchGuard;
    using Mana.GameComponent.Common.Sound;
    using System;

	public class ToggleButton : PatternButton
	{
		private enum _Trigger
		{
			ToOn,
			ToOff
		}
		public bool IsOn { get; private set; }

		public event Action<bool> onChanged = (a) => { };

		public void Initialize(bool isOn)
		{
			// Sets the state and animation without raising onChanged.
			_ChangeToggle(isOn);
		}

		public void _ChangeToggle(bool isOn)
		{
			IsOn = isOn;

			if (_ButtonAnimatorHandler != null)
			{
				_ButtonAnimatorHandler.Play((IsOn ? _Trigger.ToOn : _Trigger.ToOff).ToString(), false);
			}
		}

		public void ClickToggleButton()
		{
			_ChangeToggle(!IsOn);
			// Listeners receive the new value after the animation has started.
			onChanged(IsOn);
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}
	}
}
