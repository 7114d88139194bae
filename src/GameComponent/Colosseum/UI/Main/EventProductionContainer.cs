/*
 * Plays a one-shot event production. Show activates the object and starts the Open trigger on both
 * the back layer and the production animator. The production animation's BACK_LAYER_CLOSE event
 * sends the back layer to Close, and its completion deactivates the whole object.
 */
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.UI.Main
{
	public class EventProductionContainer : GameBehaviour
	{
		/// <summary>
		/// Names are sent to both animator handlers as trigger strings via ToString.
		/// </summary>
		private enum _Trigger
		{
			Open,
			Close
		}

		[SerializeField]
		private AnimatorHandler _backLayerImageHandler;

		[SerializeField]
		private AnimatorHandler _eventProductionHandler;

		public void Show()
		{
			base.CachedGameObject.SetActive(true);
			this._backLayerImageHandler.Play(EventProductionContainer._Trigger.Open.ToString(), false);
			this._eventProductionHandler.Play(EventProductionContainer._Trigger.Open.ToString(), delegate(string eventName)
			{
				if ("BACK_LAYER_CLOSE" == eventName)
				{
					this._backLayerImageHandler.Play(EventProductionContainer._Trigger.Close.ToString(), false);
				}
			}, delegate
			{
				base.CachedGameObject.SetActive(false);
			}, false);
		}
	}
}
