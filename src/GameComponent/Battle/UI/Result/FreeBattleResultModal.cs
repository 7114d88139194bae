/*
 * Shows the free-battle result. Show sets the win or lose text and speaker texture, opens the
 * window, and publishes the ready-to-end signal once the window reports it has opened. ShowConfirm
 * then binds the back key to ClickBackButton, clears the touch guard, plays the tap-next sound and
 * reveals the confirm area. The back and retry buttons report through onBackClicked, where true
 * asks for a retry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Library.Animation;
using Mana.Resource;
using Mana.Model;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Battle.UI.Result
{
	/// <summary>
	/// フリーバトル専用のダイアログ
	/// </summary>
	public class FreeBattleResultModal : AbstractBattleResultModal
	{
		[SerializeField]
		private Text _resultText;

		[SerializeField]
		private RawImage _speakerImage;

		[SerializeField]
		private AnimatorHandler _confirmAreaHandler;

		private const string _WIN_TEXT_KEY = "BATTLE_SCENE_RESULT_FREE_WIN";
		private const string _LOSE_TEXT_KEY = "BATTLE_SCENE_RESULT_FREE_LOSE";

		/// <summary>
		/// Starts with an empty handler so the click methods can invoke it without a null check.
		/// </summary>
		public event Action<bool /* requestRetry */> onBackClicked = (a) => { };

		public void Show(bool isWon)
		{
			var key = isWon ? _WIN_TEXT_KEY : _LOSE_TEXT_KEY;
			var resultResultText = GameSingleton<LocalizationManager>.Instance.GetText(key);
			this._resultText.text = resultResultText;

			_speakerImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterStage, Config.DEFAULT_NAVIGATION_CHARA_ID);

			//結果発表終了まで演出で黙らせておく
			base.Show();

			// The handler is added after base.Show and again on every call, so each Show adds one
			// more subscriber.
			onOpened += () =>
			{
				this._onReadyToResultEndSubject.OnNext(UniRx.Unit.Default);
			};
		}

		public override void ShowConfirm()
		{
			//ロールバック出来る状態でもないので、とりあえずBackKeyManagerが消えるまで遷移できなくします
			this._backKeySeq = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(this.ClickBackButton);
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty); // 演出を挟むので、いつでも押せないように戻す。

			TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(
				GameAudioManager.BankType.SE_Common,
				"af_btl_result_tapnext",
				false);

			_confirmAreaHandler.CachedGameObject.SetActive(true);
		}

		public void ClickBackButton()
		{
			//ロールバック出来る状態でもないので、とりあえずBackKeyManagerが消えるまで遷移できなくします
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			// The back key and the Back button both arrive here and pass false, meaning no retry.
			onBackClicked(false);
		}

		public void ClickRetryButton()
		{
			// Passes true to request a retry.
			onBackClicked(true);
		}
	}
}
