/*
 * Shows a guide picture and text and plays its Show animation once. IsOpened stays true from the
 * call until that animation completes.
 */
using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.AutoGuide
{
	public class AutoGuideWindow : GameBehaviour {

		enum _Trigger
		{
			Show,
		}
		public bool IsOpened { get; private set; }

		[SerializeField]
		RawImage _guideImage;
		
		[SerializeField]
		Text _guideText;
		
		[SerializeField]
		AnimatorHandler _animatorHandler;

		public void Show(Texture texture, string guideText, Action callback)
		{
			IsOpened = true;

			_guideImage.texture     = texture;
			_guideText.text = guideText;

			_animatorHandler.Play(_Trigger.Show.ToString(), () =>
			{
			    // Cleared before the caller's callback runs, so the callback already sees the
			    // window as closed.
			    IsOpened = false;
                CallbackUtil.Run(callback);
			}, false);
		}

		
	}
}
