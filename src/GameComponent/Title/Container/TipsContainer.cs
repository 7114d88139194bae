/*
 * Builds a paged, auto-swiping scroll of tip images from a settings asset and keeps the tip title
 * and body text in step with the visible page. Initialize must run before Show so the page-change
 * callback is in place. Show spawns the pages, lays them out and shows tip 0, and every later page
 * move shows the matching tip. StopAutoSwipe halts the paging once the download is done.
 */
using System;
using System.Runtime.CompilerServices;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.UI.UGUICustom.Hyphenation;
using Mana.Setting;
using UnityEngine;
using UnityEngine.UI;
namespace Mana.GameComponent.Title.Container
{
	public class TipsContainer : GameBehaviour
	{
		[SerializeField]
		private Transform _tipsScrollListContainerTransform;
		[SerializeField]
		private Text _tipsTitleText;
		[SerializeField]
		private Text _tipsBodyText;
		[SerializeField]
		private UIScrollSnap _uiScrollSnap;
		[SerializeField]
		private GameObject _tipsImageBasePrefab;
		[SerializeField]
		private AssetDownloadTipsSetting _assetDownloadTipsSetting;
		private Hyphenation _bodyTextHyphenation;
		/// <summary>
		/// Looks up the Hyphenation component on the body text on first use and caches it.
		/// </summary>
		private Hyphenation _BodyTextHyphenation
		{
			get
			{
				if (this._bodyTextHyphenation == null)
				{
					this._bodyTextHyphenation = this._tipsBodyText.GetComponent<Hyphenation>();
				}
				return this._bodyTextHyphenation;
			}
		}
		public void Initialize()
		{
			this._uiScrollSnap.Initialize();
			this._uiScrollSnap.onPageMoveEndCallback += new Action<GameObject, int>(this._OnPageMoveEndCallback);
		}
		public void Show()
		{
			this._uiScrollSnap.UseAutoSwipe(true);
			// One page per tip in list order, so a page index equals a tip index, which
			// _UpdateTips relies on.
			this._assetDownloadTipsSetting.TipsList.ForEach(delegate(Tips tips)
			{
				GameObject gameObject = CommonUITools.SpawnPrefab(this._tipsImageBasePrefab, this._tipsScrollListContainerTransform);
				Image componentInChildren = gameObject.GetComponentInChildren<Image>();
				componentInChildren.GetComponent<UIImageSplitAlpha>().SetSprite(tips.Sprite, tips.AlphaSprite);
			});
			// Pages are laid out only after all tip pages have been spawned.
			this._uiScrollSnap.InitializePages();
			this._UpdateTips(0);
		}
		public void StopAutoSwipe()
		{
			this._uiScrollSnap.UseAutoSwipe(false);
		}
		private void _UpdateTips(int tipsIndex)
		{
			// Indexes past the end leave the current texts as they are; e.g. with 4 tips, index 4
			// returns at once.
			if (tipsIndex >= this._assetDownloadTipsSetting.TipsList.Count)
			{
				return;
			}
			Tips tips = this._assetDownloadTipsSetting.TipsList[tipsIndex];
			this._tipsTitleText.text = GameSingleton<LocalizationManager>.Instance.GetText(tips.TitleKey, new object[0]);
			// The body text is set through Hyphenation rather than assigned to the Text directly.
			this._BodyTextHyphenation.SetText(GameSingleton<LocalizationManager>.Instance.GetText(tips.DescriptionKey, new object[0]));
		}
		private void _OnPageMoveEndCallback(GameObject pageObject, int pageIndex)
		{
			this._UpdateTips(pageIndex);
		}
	}
}
