/*
 * Results page for a gacha draw: a horizontally scrolling row of thumbnails, per-rarity counts,
 * and a detail view of the selected card with its alliance info and a new badge. ShowPage must run
 * before SetCurrentCard, because ShowPage lazily spawns the card detail and alliance views that
 * SetCurrentCard writes into; both are created once and reused on later shows. Initialize supplies
 * the modal manager that the card-detail tap handlers use to open the skill detail window. Callers
 * spawn thumbnails through CreateThumbnailContainer, and the execute button forwards to
 * touchHandler.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Card;
using Mana.Model.Gacha;
using Mana.Resource;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
  public class GachaResultContainer : GameBehaviour
  {
    [SerializeField]
    private UIGameButton _executeButton;
    [SerializeField]
    private Transform _cardDetailCommonParentTransform;
    [SerializeField]
    private Transform _scrolledListTransform;
    [SerializeField]
    private ScrollRect _scrollRect;
    [SerializeField]
    private GameObject _thumbnailContainerPrefab;
    [SerializeField]
    private GameObject _cardDetailCommonPrefab;
    [SerializeField]
    private GameObject _allianceContainerPrefab;
    [SerializeField]
    private Transform _allianceContainerParentTransform;
    [SerializeField]
    private GameObject _newBadgeGameObject;
    /// <summary>
    /// SetRarityNum indexes this list directly by rarity, so the list order set in the inspector
    /// must match the rarity values passed in.
    /// </summary>
    [SerializeField]
    private List<Text> _rarityConteinerList = new List<Text>();
    /// <summary>
    /// Invoked by OnClickExecute; defaults to a no-op.
    /// </summary>
    public Action touchHandler = (Action) (() => { });
    private CardDetailCommon _cardDetailCommon;
    private RewardAllianceContainer _allianceContainer;
    /// <summary>
    /// Card last passed to SetCurrentCard; the tap handlers read it when they fire, so they act on
    /// whichever card is current at click time.
    /// </summary>
    private CardInfo _cardInfo;
    private ModalWindowManager _modalWindowManager;

    public void Initialize(ModalWindowManager modalWindowManager)
    {
      this._modalWindowManager = modalWindowManager;
    }

    public void ShowPage()
    {
      this.CachedGameObject.SetActive(true);
      // Unity's overloaded equality treats a destroyed object as null, so a destroyed detail view
      // is spawned again here as well.
      if ((UnityEngine.Object) this._cardDetailCommon == (UnityEngine.Object) null)
      {
        this._cardDetailCommon = CommonUITools.SpawnPrefab<CardDetailCommon>(this._cardDetailCommonPrefab, this._cardDetailCommonParentTransform, true);
        // A whole-card tap opens skill details when the card has a referrer description; otherwise
        // it only clears the touch guard.
        this._cardDetailCommon.onWholeCardAreaClicked += (Action) (() =>
        {
          if (this._cardInfo.HasReferrerDescription)
            this._modalWindowManager.Get<SkillDetailModalWindow>().Show(this._cardInfo);
          else
            GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
        });
        // A description tap does nothing for cards without a referrer description.
        this._cardDetailCommon.onDescriptionAreaClicked += (Action) (() =>
        {
          if (!this._cardInfo.HasReferrerDescription)
            return;
          this._modalWindowManager.Get<SkillDetailModalWindow>().Show(this._cardInfo);
        });
      }
      if ((UnityEngine.Object) this._allianceContainer == (UnityEngine.Object) null)
      {
        this._allianceContainer = CommonUITools.SpawnPrefab<RewardAllianceContainer>(this._allianceContainerPrefab, this._allianceContainerParentTransform, true);
        // Activated with its animator disabled and its alpha forced to 1, so it is visible at once
        // without animating in.
        this._allianceContainer.CachedGameObject.SetActive(true);
        this._allianceContainer.AnimatorHandler.EnableAnimator(false);
        this._allianceContainer.CanvasGroup.alpha = 1f;
      }
    }

    public void HidePage()
    {
      this.CachedGameObject.SetActive(false);
    }

    public ThumbnailContainer CreateThumbnailContainer(
      ThumbnailModel model,
      System.Action<ThumbnailContainer> onClickThumbnail)
    {
      // Each call spawns a new instance under the scroll list; nothing here removes earlier ones.
      ThumbnailContainer result = CommonUITools.SpawnPrefab<ThumbnailContainer>(this._thumbnailContainerPrefab, this._scrolledListTransform, true);
      result.Initialize(model);
      // Assignment replaces whatever click handler the thumbnail had.
      result.touchHandler = onClickThumbnail;
      return result;
    }

    public void SetRarityNum(int rarity, int num)
    {
      // D2 pads to two digits: num 3 shows "x03" and num 12 shows "x12"; a rarity outside the list
      // range throws.
      this._rarityConteinerList[rarity].text = string.Format("x{0:D2}", (object) num);
    }

    public void SetCurrentCard(CardInfo cardInfo, bool isNew)
    {
      this._cardInfo = cardInfo;
      this._newBadgeGameObject.SetActive(isNew);
      // Relies on ShowPage having spawned _cardDetailCommon and _allianceContainer first.
      this._cardDetailCommon.SetCard(cardInfo, ResourceManager.TextureType.Card, true);
      this._allianceContainer.UpdateByAlliance(cardInfo.AllianceModel);
    }

    public void ShowRetryGachaButton(bool show)
    {
      this._executeButton.gameObject.SetActive(show);
    }

    public void SetActiveButton(bool active)
    {
      // Expects the execute button's object to also carry a GachaPatternButton component.
      this._executeButton.GetComponent<GachaPatternButton>().SetButtonEnabled(active, true);
    }

    public void ResetScrollPosition()
    {
      // 0 is the left edge of a horizontal scroll, so the list returns to its first thumbnail.
      this._scrollRect.horizontalNormalizedPosition = 0.0f;
    }

    public void OnClickExecute()
    {
      this.touchHandler();
    }
  }
}
