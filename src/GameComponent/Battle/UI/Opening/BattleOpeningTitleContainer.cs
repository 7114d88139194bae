/*
 * Title part of the battle opening: Open activates the object and plays its Show animation,
 * passing the callback to the animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Battle.UI.Opening
{
	/// <summary>
	/// バトル開始演出でのタイトルコンテナ
	/// </summary>
	public class BattleOpeningTitleContainer : GameBehaviour
	{
		/// <summary>
		/// 演出中使用しているトリガー名
		/// </summary>
		private enum _Trigger
		{
			Show,
		}

		private AnimatorHandler _animatorHandler;

		//--------------------------------------------------
		// Method
		//--------------------------------------------------

		private void Awake()
		{
			// The handler is taken from the same object, and Open depends on it being present.
			_animatorHandler = GetComponent<AnimatorHandler>();
		}

		public void Open(Action callback)
		{
			gameObject.SetActive(true);
			_animatorHandler.Play(_Trigger.Show.ToString(), callback);
		}
	}
}
