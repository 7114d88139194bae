/*
 * Modal window offering a retry of an event match. Show loads the event's title texture by numeric
 * ID before opening, the OK button raises onClickOK, and Hide closes at once rather than through
 * the base hide.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI
{
	public class EventMatchRetryModalWindow : ModalWindow
	{
		[SerializeField]
		private RawImage _rawImage;

		/// <summary>
		/// Starts as an empty delegate so OnClickOK can invoke it even with no listener attached.
		/// </summary>
		public event Action onClickOK = delegate
		{
		};

		public void Show(uint eventMatchId)
		{
			// Example: ID 12 loads obj_letter_title_12.png from the event match textures, the same
			// name EventMatchContainer uses for its title.
			string fileName = string.Format("obj_letter_title_{0}.png", eventMatchId.ToString());
			this._rawImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.EventMatch, fileName);
			base.Show();
		}

		public void OnClickOK()
		{
			this.onClickOK();
		}

		public override void Hide()
		{
			this._CloseImmediately();
		}
	}
}
