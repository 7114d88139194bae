/*
 * Plays the gacha draw presentation and then moves to the Result state.
 */
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Framework.Exception;
using Mana.Scene;
using Mana.GameComponent.Gacha.Controller;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Model.Gacha;
using Mana.Model.PlayerData;
using UniRx;

namespace Mana.GameComponent.Gacha
{
	/// <summary>
	/// ガシャ演出状態
	/// </summary>
	public class GachaStateAnimation : GachaStateBase
	{
		private GachaAnimationController _gachaAnimationController;

		public GachaStateAnimation()
		{
			stateName = GachaRoot.State.Animation.ToString();
		}
		
		protected override void _OnInitialize()
		{
			base._OnInitialize();
			_gachaAnimationController = _gachaSceneController.GachaAnimationController;
		}

		protected override void _OnBeginState(string previousState)
		{
			base._OnBeginState(previousState);

			// Creates the movie behind the connecting overlay, waits one Update frame, plays the
			// movie, then the result animation. Each step starts only after the previous stream
			// emits, and Result is entered last.
			Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => _gachaAnimationController.CreateMovie())
				.DelayFrame(1, FrameCountType.Update)
				.SelectMany(_ => _gachaAnimationController.StartMovie())
				.SelectMany(_ => _gachaAnimationController.StartGachaResultAnimation())
				.Subscribe(_ =>
				{
					StateMachine.Goto(GachaRoot.State.Result.ToString());
				});
		}
	}
}
