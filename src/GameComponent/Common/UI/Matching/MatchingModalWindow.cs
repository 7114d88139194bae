/*
 * Base class for the matching modals. It holds two display states, matching and not matching, each
 * with its own button area. It also holds a tips container spawned from a prefab and cancel and
 * reconnect callbacks set from outside. Callers run _HideAllContents before turning on the state
 * they want, so only one state shows at a time. On open, the back key is registered to
 * OnCancelClicked, so pressing back acts like the cancel button.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Matching
{
	/// <summary>
	/// マッチングに関するモーダルウィンドウの総称のクラス
	/// </summary>
	public abstract class MatchingModalWindow : ModalWindow
	{
		// property
		private enum _BackgroundTrigger
		{
			Close,
		}

		// キャンセルされたタイミングで呼ぶメソッドを外から設定する
		public Action onCanceled = ()=>{ };
		// 再接続ボタンを押したタイミングで呼ぶメソッドを外から設定する
		public Action onReconnect = ()=>{ };

		#region ユーザーに見せる要素
		[SerializeField]
		protected GameObject _matching;    // マッチング中
		[SerializeField]
		protected GameObject _notMatching; // マッチングに失敗
		// UI中央ボタン群
		[SerializeField]
		protected GameObject _searchingButtonArea;    // マッチング中、キャンセル用
		[SerializeField]
		protected GameObject _notMatchingButtonArea;  // マッチング失敗時、メインメニュー・再接続ボタン用
		// Tips 表示
		[SerializeField]
		protected GameObject _matchingTipsContainerPrefab;
		[SerializeField]
		protected Transform _matchingTipsBaseTransform;
		protected MatchingTipsContainer _matchingTipsContainer;
		#endregion

		#region ボタン用メソッド

		/// <summary>
		/// キャンセルボタンを押したときのメソッド
		/// マッチングキャンセルに使う
		/// </summary>
		public void OnCancelClicked()
		{
			// This window's back-key entry is removed before the callback, so later back presses
			// no longer route here.
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			onCanceled();
		}

		/// <summary>
		/// 「再接続」ボタンのクリックで呼ばれるメソッド
		/// </summary>
		public void OnReconnectClicked()
		{
			onReconnect();
		}

		/// <summary>
		/// メインメニュー へ戻る
		/// </summary>
		public void OnMainMenuClicked()
		{
			SceneSwitcher.SwitchScene(Scenes.MainMenu, null, string.Empty);
		}
		#endregion

		/// <summary>
		/// Creates _matchingTipsContainer, which the subclasses' show methods use through
		/// UpdateTips, so it must be called before them. Each call spawns a new container.
		/// </summary>
		public void InitializeTipsList(List<TipsModel> tipsModelList)
		{
			// プールから MatchingTipsContainer を出してきて、初期化
			_matchingTipsContainer = CommonUITools.SpawnPrefab<MatchingTipsContainer>(_matchingTipsContainerPrefab, _matchingTipsBaseTransform, true);
			_matchingTipsContainer.InitializeTips(tipsModelList);
		}

		/// <summary>
		/// キャンセルボタンを非表示にする
		/// </summary>
		public void HideCancelButton()
		{
			_searchingButtonArea.SetActive(false);
		}

		/// <summary>
		/// マッチングできなかった場合を見せる 
		/// </summary>
		public void SwitchNotMatching()
		{
			// Switching to failure hides the cancel area and shows the main-menu and reconnect
			// button area instead.
			_HideAllContents();

			_notMatching.SetActive(true);
			_notMatchingButtonArea.SetActive(true);
		}

		/// <summary>
		/// 表示要素をすべて非表示に戻す処理
		/// </summary>
		protected void _HideAllContents()
		{
			_matching.SetActive(false);
			_notMatching.SetActive(false);
			_searchingButtonArea.SetActive(false);
			_notMatchingButtonArea.SetActive(false);
		}

		// バックキーを現在の自身に対して有効化するメソッド
		protected override void SetBackKeyAfterOpen()
		{
			//バックキーの有効化処理
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnCancelClicked, true);
		}
	}
}
