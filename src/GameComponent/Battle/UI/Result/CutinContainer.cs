/*
 * Plays one of four cut-in animations on a result screen. ShowCutin maps the CutinType to its
 * serialized AnimatorHandler, activates that object and plays its Start trigger. It passes the
 * caller's callback on to the handler, along with a second callback that hides the object again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Library.Animation;
using Mana.Resource;

namespace Mana.GameComponent.Battle.UI.Result
{

	public class CutinContainer : GameBehaviour
	{
		#region CutInの画像

		[SerializeField]
		private AnimatorHandler _rankUpHandler;

		[SerializeField]
		private AnimatorHandler _rankDownHandler;

		[SerializeField]
		private AnimatorHandler _starGetHandler;

		[SerializeField]
		private AnimatorHandler _starGetWinHandler;

		#endregion


		private enum _Trigger
		{
			Start,
		}

		public enum CutinType
		{
			RankUp,
			RankDown,
			StarGet,
			StarGetWin,
		}

		public void ShowCutin(CutinType cutinType, Action nextCallback)
		{
			var cutInAnimatorHandler = this._GetCutinAnimatorHandler(cutinType);
			if (cutInAnimatorHandler != null)
			{
				cutInAnimatorHandler.CachedGameObject.SetActive(true);
				cutInAnimatorHandler.PlayWithNext(_Trigger.Start.ToString(), nextCallback, () =>
				{
					cutInAnimatorHandler.CachedGameObject.SetActive(false);
				});
			}
		}

		private AnimatorHandler _GetCutinAnimatorHandler(CutinType cutinType)
		{
			switch (cutinType)
			{
				case CutinType.RankUp:
					return this._rankUpHandler;
				case CutinType.RankDown:
					return this._rankDownHandler;
				case CutinType.StarGet:
					return this._starGetHandler;
				case CutinType.StarGetWin:
					return this._starGetWinHandler;
				default:
					// An unmapped value gets null here, and ShowCutin then shows nothing and never
					// invokes nextCallback.
					return null;
			}
		}
	}
}
