/*
 * Runs the end-of-battle sequence: the life-broken effect, then the guardian explosion with its
 * camera shake and defeat of the loser's units, then the win or lose modal, then the mode-specific
 * result flow. PlayLifeAnimation must run first, because it records the outcome in _isWon, and
 * every later step reads that flag. StartResultFlow collects user updates, mission checks and
 * saved results into one transaction. It commits that transaction through a single reactive chain.
 * The per-mode modal is shown only after that chain commits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.Framework.Exception;

using Mana.Library.Animation;
using Mana.Model.Profile;
using Mana.Model.Battle;
using Mana.Service;

using Mana.Resource;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;

using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Result;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;

using Mana.GameComponent.Battle.BattleAnimation;
using Mana.GameComponent.Battle.Helper.Result;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Model.MasterData;
using Mana.Scene.Mission.Manager;
using Mana.GameComponent.Platform;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.GameComponent.Battle.Controller
{
	public class BattleResultController : GameBehaviour
	{
		[SerializeField] private Transform		  _effectBaseTransform			= null;
		[SerializeField] private GameObject		 _winModalPrefab				= null;
		[SerializeField] private GameObject		 _loseModalPrefab				= null;

		/// <summary>
		/// Each self/opponent pair is chosen by _isWon: a win targets the opponent's object, a loss
		/// targets our own.
		/// </summary>
		[SerializeField] private FieldGuardian	  _selfGuardian					= null;
		[SerializeField] private FieldGuardian	  _opponentGuardian				= null;
		[SerializeField] private GuardianPower	  _selfGuardianPower			= null;
		[SerializeField] private GuardianPower	  _opponentGuardianPower		= null;
		[SerializeField] private GuardianLifeContainer	  _selfGuardianLifeContainer			= null;
		[SerializeField] private GuardianLifeContainer	  _opponentGuardianLifeContainer		= null;

		/// <summary>
		/// One result modal prefab per battle mode; GetModalPrefab picks among them when the result
		/// flow reaches its final modal.
		/// </summary>
		[SerializeField] private GameObject		 _storyBattleResultModalPrefab		= null;
		[SerializeField] private GameObject		 _tutorialBattleResultModalPrefab		= null;
		[SerializeField] private GameObject		 _rankMatchBattleResultModalPrefab		= null;
		[SerializeField] private GameObject		 _eventMatchBattleResultModalPrefab		= null;
		[SerializeField] private GameObject		 _freeMatchBattleResultModalPrefab	= null;
		[SerializeField] private GameObject		 _privateMatchBattleResultModalPrefab = null;
		[SerializeField] private GameObject		 _arenaMatchBattleResultModalPrefab = null;

		[SerializeField] private Transform		  _modalBaseTransform		= null;
		private BattleInfo		_battleInfo		= null;
		private BattleUI _battleUI			= null;

		/// <summary>
		/// Written only in PlayLifeAnimation; if that is skipped, the default false makes every
		/// later step treat the battle as lost.
		/// </summary>
		private bool		  _isWon			= false;

		private BattleResultHelper _resultHelper = null;

		public Transform ModalBaseTransform 
		{
			get { return _modalBaseTransform; }
		}

		/// <summary>
		/// Clears any helper from a previous battle; a new one is created in StartResultFlow, so
		/// the helper is null until the result flow starts.
		/// </summary>
		public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
		{
			_battleInfo = battleInfo;
			_battleUI = battleUI;

			_resultHelper = null;
		}

		/// <summary>
		/// ライフが0になった時のエフェクトを表示する
		/// </summary>
		/// <param name="isWon">勝ったか</param>
		public AnimationResult PlayLifeAnimation(bool isWon)
		{
			// Later steps rely on this value: PlayResultAnimation, the modal and StartResultFlow
			// all read the stored flag, not a parameter.
			_isWon = isWon;

			// 表示するエフェクト場所を取得
			GuardianLifeContainer targetContainer = (_isWon ? _opponentGuardianLifeContainer : _selfGuardianLifeContainer);

			// エフェクトロード
			string effectName = "LifeBrokenEffect";
			GameObject prefab = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Guardian/" + effectName, false);

			// エフェクトのインスタンス化
			GameObject evolutionEffect = CommonUITools.SpawnPrefab(prefab, targetContainer.CachedTransform);
			evolutionEffect.name = effectName;

			AnimationResult result = new AnimationResult();

			// The returned result completes when the container's dead animation calls back; the
			// spawned effect object itself is not waited on.
			targetContainer.PlayDeadAnimation(() =>
				{
					result.Done();
				});

			return result;
		}

		/// <summary>
		/// 結果時の状態を表示する(ガーディアン破壊、カメラシェイク、ユニット撃破、報酬)
		/// </summary>
		public AnimationResult PlayResultAnimation()
		{
			AnimationResult result = new AnimationResult();

			// The profile is captured now, before the animations run, and reaches the modal only
			// through the completion closure below.
			UserProfile userProfile = _battleUI.ServiceManager.UserProfileService.CreateCurrentUserProfile();

			// ガーディアン破壊
			// エフェクトをロードという名のコピー
			string effectName = "GuardianExplosion";
			GameObject prefab = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Guardian/" + effectName, false);
			// エフェクトのインスタンス化
			BattleAnimatorHandler animatorHandler = CommonUITools.SpawnPrefab<BattleAnimatorHandler>(prefab, _effectBaseTransform, true);
			animatorHandler.name = effectName;
			animatorHandler.Initialize(_battleUI);

			// どちらが負けているのか（描画や座標を負けている方に合わせないといけないので）
			FieldGuardian targetGuardian = (_isWon ? _opponentGuardian : _selfGuardian);
			// The loser's power display is hidden together with its guardian.
			GuardianPower targetGuardianPower = (_isWon ? _opponentGuardianPower : _selfGuardianPower);

			// ガーディアンを取得し、位置を合わせる
			EffectPositionMarker originMarker = _battleUI.GetEffectPositionController().GetFieldGuardianEffectPositionMarker(targetGuardian);
			// Placing the explosion at the loser's guardian marker keeps the effect aligned with
			// the guardian that disappears.
			animatorHandler.CachedTransform.position = originMarker.markerTransform.position;

			// 手札の消去
			_battleUI.GetHandCardController().PlayDeadAnimation(_isWon);

			// 負けた方のガーディアンの描画をオフに
			targetGuardian.PlayDeadAnimation();
			targetGuardianPower.PlayDeadAnimation();

			// 爆発開始
			animatorHandler.Play(
				_Trigger.EffectExplosion.ToString(),
				eventName =>
				{
					// 爆発の合図でカメラを揺らす(既存ロジックなのでそのまま)
					if (eventName.Equals("SHAKE_CAMERA"))
					{
						CameraController cameraController = _battleUI.GetCameraController();

						// カメラのシェイク
						cameraController.ShakeCameraWhenBattleEnd();

						// オーラが消える
						var guardianController = _battleUI.GetGuardianController();
						// The argument is the inverse of _isWon, so after a loss it is true.
						guardianController.PlayAwakeAuraEnd(!_isWon);
					}
					else if (eventName.Equals("DIE_LOSE_UNITS"))
					{
						// フィールド上で負けている方のユニットを撃破
						_StartLoseUnitsAnimation();
					}
				},
				() =>
				{
					// The guardian model always comes from our own guardian, win or lose. The
					// outer result completes only when the modal is clicked, not when the
					// explosion ends.
					_ShowBattleResultModal(userProfile, _selfGuardian.GetGuardianModel(),
						() =>
						{
							result.Done();
						});

				},
				false);

			return result;
		}

		/// <summary>
		/// リザルトの確認モーダルを出す
		/// </summary>
		/// <param name="userProfile">プロフィール情報</param>
		/// <param name="guardianModel">ガーディアンモデル</param>
		/// <param name="callback">モーダルがクリックされた時の処理</param>
		private void _ShowBattleResultModal(UserProfile userProfile, GuardianModel guardianModel, Action callback)
		{
			// ファンファーレまたはSE
			if (_isWon)
			{
				// On a win a jingle plays; on a loss the current BGM is stopped first so the lose
				// sound is heard alone.
				GameAudioManager.Instance.PlayJingle(GameAudioManager.BankType.BGM_Common, "jing_win", true);
			}
			else
			{
				GameAudioManager.Instance.StopCurrentBGM();
				GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "af_btl_lose_in");
			}

			// 勝った場合、負けた場合のモーダルを出す
			GameObject modalPrefab = (_isWon ? _winModalPrefab : _loseModalPrefab);

			BattleResultModal modal = ModalWindow.CreateModal<BattleResultModal>(modalPrefab, _modalBaseTransform);
			// This hook is what finally completes the AnimationResult returned by
			// PlayResultAnimation.
			modal.onClicked += callback;

			// アリーナモードの場合はモーダル表示を消したいため、その判定
			bool willShow = (_battleInfo.Type != BattleType.ArenaBattle);
			// In arena battles the modal is still created and wired to the click callback, but
			// willShow is passed as false.
			modal.Show(userProfile, guardianModel, _isWon,willShow);
		}

		/// <summary>
		/// 表示しているカードを撃破する
		/// </summary>
		private void _StartLoseUnitsAnimation()
		{
			// Triggered by the animator's DIE_LOSE_UNITS event; the user selector !_isWon picks
			// the loser's side.
			FieldCardController fieldCardController = _battleUI.GetFieldCardController();

			// どちらが敗者なのか
			List<FieldCard> fieldCardList = fieldCardController.GetFieldCardListByUser(!_isWon).ToList();

			// アニメーションを開始
			foreach (var fieldCard in fieldCardList)
			{
				// The loop walks the list built by ToList, so it runs over a fixed sequence read
				// once from the controller.
				fieldCardController.StartToDie(fieldCard);
			}
		}

		// リザルト
		public void StartResultFlow()
		{
			// Battle前に保持した計算済みの各データを取得
			var battleResultChecker = new BattleResultChecker();
			// The cache holds values computed before the battle. When it is null, the current JST
			// time replaces its timestamp.
			var cache = battleResultChecker.Get();

			var cachedDateTime = (cache == null)
				? Mana.Framework.GameComponent.GameSingleton<TimeManager>.Instance.GetCurrentJSTTime()
				: cache.dateTime;

			// The helper is created from the battle type, and it handles each mode-specific step
			// from here on.
			_resultHelper = BattleResultHelper.Create(_battleInfo.Type, _battleUI, _battleInfo, cachedDateTime);

			// リザルトBGM
			TeldaRel.Singleton<GameAudioManager>.Instance.PlayBGM(
				GameAudioManager.BankType.BGM_Common,
				_isWon ? "bgm_result_win" : "bgm_result_lose");

			// One transaction gathers the user update, mission progress and saved results, so they
			// are committed together by tx.Commit below.
			var tx = new StorableClaimAchievementTransaction();

			// ユーザー情報の更新
			_resultHelper.UpdateUserModel(_isWon);

			// ミッション変化チェック
			_CheckMissions(tx);

			// 結果の保存
			_Save(tx);

			// The chain runs in a fixed order. First the ranking score is stored, then the
			// post-update is added to tx, then the transaction commits. The pre-battle cache is
			// deleted only after the commit succeeds, so a failure keeps it for a retry. Each
			// network step passes errors to retry or cancel dialogs. Achievements are synced and
			// the result ended only after the next modal completes.
			Observable.ReturnUnit()
				.SelectMany(_ => _resultHelper.ObservableStoreRankingScore())
				.RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.ShowDialogIfGameFatalException(ExceptionDialogType.Cancel)
				.Do(_ => _resultHelper.PostUpdateUserModel(_isWon, tx))
				.SelectMany(_ => tx.Commit())
				.RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.ShowDialogIfGameFatalException(ExceptionDialogType.Cancel)
				.Do(_ => battleResultChecker.Delete()) // NOTE: ネットワーク的に安定に書き込みできた段階で計算結果の保存データを削除している
				.SelectMany(transactionResult => _resultHelper.ShowNextBattleResultModal(GetModalPrefab(_resultHelper.BattleType), _modalBaseTransform))
				.Subscribe(_ =>
				{
					GameSingleton<PlatformAchievementManager>.Instance.SyncAchievements();
					_resultHelper.EndResult();
				});
		}

		private void _Save(StorableClaimAchievementTransaction tx)
		{
			// サーバーへの記録
			if (!_battleInfo.InitParam.IsTutorial && _battleInfo.InitParam.Type == BattleType.RankBattle)
			{
				// リザルト時に統計記録処理実行
				BattleStatisticsRegisterService service = new BattleStatisticsRegisterService(_battleInfo, _isWon);
				service.Execute(tx);
			}

			// 各モード固有の結果の保存
			_resultHelper.StoreBattleResult(_isWon, tx);
		}

		private void _CheckMissions(StorableClaimAchievementTransaction tx)
		{
			// NOTE: すでに達成しているミッションを達成候補にさせないように、ここでクリアをしている模様。
			MissionManager.Instance.ClearProgressedModel();

			BattleMissionCheckService missionService = new BattleMissionCheckService();
			missionService.Check(_battleInfo, _isWon, tx);
		}

		/// <summary>
		/// 確認モーダルを取得する
		/// </summary>
		/// <param name="battleType">バトル種別</param>
		/// <returns>確認モーダルのプレハブ</returns>
		public GameObject GetModalPrefab(BattleType battleType)
		{
			// Example: a StoryBattle whose InitParam.IsTutorial is true returns the tutorial
			// prefab, and any other StoryBattle returns the story prefab.
			switch (battleType)
			{
				case BattleType.StoryBattle:
					if (_battleInfo.InitParam.IsTutorial)
					{
						return _tutorialBattleResultModalPrefab;
					}
					return _storyBattleResultModalPrefab;

				case BattleType.RankBattle:
					return _rankMatchBattleResultModalPrefab;

				case BattleType.EventBattle:
					return _eventMatchBattleResultModalPrefab;

				case BattleType.FreeBattle:
					return _freeMatchBattleResultModalPrefab;

				case BattleType.PrivateBattle:
					return _privateMatchBattleResultModalPrefab;

				case BattleType.ArenaBattle:
					return _arenaMatchBattleResultModalPrefab;

			}
			// A battle type with no case here yields null.
			return null;
		}

		/// <summary>
		/// The member name, turned into a string with ToString, is passed to the animator handler
		/// as its trigger name.
		/// </summary>
		enum _Trigger
		{
			EffectExplosion,
		}

	}
}
