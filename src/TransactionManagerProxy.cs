/*
 * Tracks three pending-work flags driven by domain events: player data needs resaving, master data
 * changed, and assets changed. OnCreated registers the handlers that set the flags, the
 * OnCompleted* methods clear them, and isRequiredUpdateData reports whether any flag is still set.
 * ShowDialogIfRequiredUpdateData uses that result to show an OK dialog that sends the player back
 * to the PreProcess scene.
 */
using MIDEFEN.DomainEvents;

using TeldaRel.Transaction;

using Mana.Framework.Exception;

using Mana.Framework;
using Mana.Framework.GameComponent;

using UnityEngine;
using UniRx;

using Mana.GameComponent.Common;
using System;


namespace Mana {
	public class TransactionManagerProxy : GameSingleton<TransactionManagerProxy> {
		
		private bool _isUpdateMasterDataRequired = false;
		private bool _isUpdateAssetRequired = false;

		/// <summary>
		/// Backing store for IsResavePlayerDataRequired; subscribers are notified when the property
		/// assigns a new value.
		/// </summary>
		public ReactiveProperty<bool> IsResavePlayerDataRequiredReactive = new ReactiveProperty<bool>(false);

		public  bool IsResavePlayerDataRequired { 
			get { return IsResavePlayerDataRequiredReactive.Value; }
			set { IsResavePlayerDataRequiredReactive.Value = value; } 
		}

		/// <summary>
		/// True while either update is pending, so both completions must be reported before it
		/// clears.
		/// </summary>
		public  bool IsUpdateDataRequired { get { return _isUpdateMasterDataRequired || _isUpdateAssetRequired; } }

		/// <summary>
		/// ドメインイベントの登録
		/// </summary>
		protected override void OnCreated() {
			base.OnCreated();
			DomainEvents.RegisterCallback<ResaveRequiredEvent>(_OnResavePlayerDataRequired);
			DomainEvents.RegisterCallback<MasterVersionChangedEvent>(_OnMasterVersionChanged);
			DomainEvents.RegisterCallback<AssetVersionChangedEvent>(_OnAssetVersionChanged);
		}

		/// <summary>
		/// ドメインイベントの解除
		/// </summary>		
		protected override void OnDisposed() {
			base.OnDisposed();
			// NOTE
			// 初回アクセスするのにイベント解除をするとInstanceではなく_instanceを参照しているためにnullと判定され、
			// 初回アクセス時にイベントが登録されなくなってしまうから、一度アクセスしたかを判定する
			if(TransactionManager.IsInstanceExist) {
				DomainEvents.UnregisterCallback<ResaveRequiredEvent>(_OnResavePlayerDataRequired);
				DomainEvents.UnregisterCallback<MasterVersionChangedEvent>(_OnMasterVersionChanged);
				DomainEvents.UnregisterCallback<AssetVersionChangedEvent>(_OnAssetVersionChanged);
			}
		}
		
		/// <summary>
		/// PlayerRecordの再保存イベント
		/// </summary>
		/// <param name="event">イベント</param>
		private  void _OnResavePlayerDataRequired(ResaveRequiredEvent @event) {
			IsResavePlayerDataRequired = true;
		}

		/// <summary>
		/// マスターバージョン変更イベント
		/// </summary>
		/// <param name="event">イベント</param>
		private  void _OnMasterVersionChanged(MasterVersionChangedEvent @event) {
			_isUpdateMasterDataRequired = true;
		}

		/// <summary>
		/// アセットバージョン変更イベント
		/// </summary>
		/// <param name="event">イベント</param>
		private void _OnAssetVersionChanged(AssetVersionChangedEvent @event)
		{
			_isUpdateAssetRequired = true;
		}

		/// <summary>
		/// PlayerRecordの再保存
		/// </summary>
		public  void OnCompletedResavedPlayerData() {
			// Clearing through the property also notifies subscribers of
			// IsResavePlayerDataRequiredReactive.
			IsResavePlayerDataRequired = false;
		}

		/// <summary>
		/// マスターアップデート
		/// </summary>
		public  void OnCompletedUpdateMasterData() {
			_isUpdateMasterDataRequired = false;
		}

		/// <summary>
		/// アセットダウンロード
		/// </summary>
		public  void OnCompletedDownloadAsset() {
			_isUpdateAssetRequired = false;
		}

		/// <summary>
		/// 再保存要求があれば注意喚起のモーダルを表示する
		/// </summary>
		public  void ShowDialogIfRequiredUpdateData()
		{
			// Returns without a dialog when the transaction setting turns this feature off, even
			// if flags are set.
			if(!TransactionSetting.UseSakasho) {
				return;
			}

			if (isRequiredUpdateData()) {

				// 注意喚起のモーダルを表示
				var exceptionModalMessage = new ExceptionModalMessage()
				{
					Title = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RESAVE_PLAYER_DATA_REQUIRED_TITLE"),
					Message = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RESAVE_PLAYER_DATA_REQUIRED_MESSAGE"),
				};
				// The scene switch runs only after the player presses OK; AddTo disposes the
				// subscription when this object is destroyed.
				GameSingleton<ExceptionDialogManager>.Instance.Show(exceptionModalMessage, ExceptionDialogType.Ok)
					.Subscribe(_ => {
						// プリロードに戻す
						SceneSwitcher.SwitchScene(Scenes.PreProcess);
					})
					.AddTo(this);
			}
		}

		/// <summary>
		/// Combines the resave flag with IsUpdateDataRequired, so the same resave title and message
		/// are shown for all three causes.
		/// </summary>
		public bool isRequiredUpdateData()
		{
			if (GameSingleton<TransactionManagerProxy>.Instance.IsResavePlayerDataRequired ||
			    GameSingleton<TransactionManagerProxy>.Instance.IsUpdateDataRequired) {
				return true;
			}
			return false;
		}
	}
}
