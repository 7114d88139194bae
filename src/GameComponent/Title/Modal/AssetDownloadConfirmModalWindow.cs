/*
 * Asks the player to confirm an asset download. Show(string[]) fetches the required disk space for
 * the given groups, and each value it emits fills the labels with download size, required space
 * and free space before the window opens. Pressing Yes only compares free space against required
 * space and raises one of two events, leaving the caller to act. Hide(Action) stores a callback
 * that runs after the close finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using TeldaRel.AssetBundle;
using TeldaRel.DiskSpaceChecker;
using Mana.Framework.AssetDownload;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;

namespace Mana.GameComponent.Title.Modal
{
	// アセットダウンロード確認で出すモーダルのクラス
	public class AssetDownloadConfirmModalWindow : YesOrNoModalWindow
	{
		private float _downloadSize;
		private float _requiredDiskSpaceMB;
		private float _freeSpaceMB;

		[SerializeField]
		private Text _downloadSizeText;

		[SerializeField]
		private Text _confirmText;

		private Action _onAfterClosed;
		
		/// <summary>
		/// Both events start with empty handlers, so raising them with no subscriber does not
		/// throw.
		/// </summary>
		public event Action onSufficientCapacity = () => { };
		public event Action<float, float> onInsufficientCapacity = (a, b) => { };

		public IObservable<Unit> Show(string[] targetGroupStrings)
		{
			return
				AssetDownloadManager.Instance.GetDownloadSize(targetGroupStrings)
					.Do(Show)
					.AsUnitObservable();
		}

		private void Show(float requiredDiskSpaceMB)
		{
			// Download size is derived from the required space: 300 MB required gives a 200 MB
			// download size. The labels floor every value.
			this._downloadSize = requiredDiskSpaceMB / 1.5f;
			this._requiredDiskSpaceMB = requiredDiskSpaceMB;
			this._freeSpaceMB = DiskSpaceChecker.GetFreeDiskSpace(AssetBundleIndexInfo.CacheBasePath);
			this._downloadSizeText.text =
				LocalizationManager.Instance.GetText("TITLE_MODAL_ASSET_DOWNLOAD_CONFIRM_TOP_TEXT", Math.Floor(this._downloadSize));
			this._confirmText.text =
				LocalizationManager.Instance.GetText("TITLE_MODAL_ASSET_DOWNLOAD_CONFIRM_TEXT", Math.Floor(this._requiredDiskSpaceMB),
					Math.Floor(this._freeSpaceMB));
			base.Show();
		}

		public override void Hide()
		{
			// Clearing the callback here keeps one stored by an earlier Hide(Action) from running
			// on a later plain close.
			this._onAfterClosed = null;
			base.Hide();
		}

		public void Hide(Action onAfterClosed)
		{
			this._onAfterClosed = onAfterClosed;
			base.Hide();
		}

		protected override void SetBackKeyAfterOpen()
		{
			BackKeyManager.Instance.ClearBackKeyStack();
		}

		public override void OnYesClicked()
		{
			// 容量不足ならエラーを通知し、そうでなければ処理を継続する
			if (this._freeSpaceMB > this._requiredDiskSpaceMB)
			{
				// The test is strict, so equal space counts as too little: 200 MB free against 200
				// MB required raises onInsufficientCapacity.
				this.onSufficientCapacity();
			}
			else
			{
				this.onInsufficientCapacity(this._freeSpaceMB, this._requiredDiskSpaceMB);
			}
		}

		protected override void _OnAfterClosed()
		{
			base._OnAfterClosed();
			if (this._onAfterClosed != null)
			{
				this._onAfterClosed();
			}
		}
	}
}
