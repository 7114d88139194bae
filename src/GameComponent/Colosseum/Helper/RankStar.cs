/*
 * Shows one rank star in one of three looks by toggling two serialized child objects: lit (on
 * image only), unlit (off image only) or hidden (neither). Each method touches both objects.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.Helper
{
	public class RankStar : GameBehaviour
	{
		[SerializeField]
		private GameObject _onImage;

		[SerializeField]
		private GameObject _offImage;

		public void TurnOn()
		{
			this._onImage.SetActive(true);
			this._offImage.SetActive(false);
		}

		public void TurnOff()
		{
			this._onImage.SetActive(false);
			this._offImage.SetActive(true);
		}

		public void Hide()
		{
			this._onImage.SetActive(false);
			this._offImage.SetActive(false);
		}
	}
}
