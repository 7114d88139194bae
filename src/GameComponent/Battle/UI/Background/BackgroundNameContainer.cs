/*
 * Shows a stage title and name, then plays the Show animation once, handing the caller's callback
 * straight to the animator handler.
 */
using System;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Background
{
	[RequireComponent(typeof(AnimatorHandler))]
	public class BackgroundNameContainer : GameBehaviour {

		enum _Trigger
		{
			Show,
		}

		[SerializeField]
		Text _stageTitleText;
		[SerializeField]
		Text _stageNameText;

        AnimatorHandler _animatorHandler;

		void Awake ()
		{
			// RequireComponent guarantees this component exists, but it is only fetched here, so
			// Show must not run before Awake.
			_animatorHandler = GetComponent<AnimatorHandler>();
		}

		public void Show(string titleText, string nameText, Action callback)
		{
			_stageTitleText.text = titleText;
			_stageNameText.text = nameText;

			_animatorHandler.Play(
				_Trigger.Show.ToString(),
				callback,
				false
			);
		}
	}
}
