/*
 * Warns that the disk is too small, filling its text after opening. onInsufficientCapacity passes
 * (free, required) in that order, so downloadSize receives the required disk space.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Title.Modal
{
	// 容量が足りない時に出すモーダルのクラス
	public class AssetDownloadOutOfDiskModalWindow : ModalWindow
	{
		[SerializeField]
		private Text _alertText;

		public void Show(float freeSpaceMB, float downloadSize)
		{
			this.Show();
			this._alertText.text = LocalizationManager.Instance.GetText("TITLE_MODAL_ASSET_DOWNLOAD_OUT_OF_SPACE_TEXT", Math.Floor(downloadSize), Math.Floor(freeSpaceMB));
		}
	}
}
