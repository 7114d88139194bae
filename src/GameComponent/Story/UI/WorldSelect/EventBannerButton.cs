using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.WorldSelect
{
	/// <summary>
	/// The banner on the world list that leads to the event episodes; shown while an event episode is open.
	/// A click on its button is told by onButtonClicked.
	/// </summary>
	public class EventBannerButton : GameBehaviour
	{
		[SerializeField]
		private Button _button;

		public event Action onButtonClicked = () => {};

		void Awake()
		{
			if (_button != null)
			{
				_button.onClick.AddListener(OnButtonClicked);
			}
		}

		/// <summary>
		/// The banner's button was pressed.
		/// </summary>
		public void OnButtonClicked()
		{
			onButtonClicked();
		}
	}
}
