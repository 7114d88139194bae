/*
 * One thumbnail in the gacha result list. Initialize hooks the inner button's click to OnClick,
 * resets the toggle to off, and fills the name and new badge from the model, plus image, mana
 * cost, rarity and golden icon for card rewards. Clicks go up to the owner through touchHandler,
 * which receives this instance, and the owner sets the highlighted state with ChangeToggle; IsOn
 * reads that state back from the toggle animation component.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Gacha;
using Mana.Model.Reward;
using Mana.Resource;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
  [RequireComponent(typeof (AnimatorHandler))]
  public class ThumbnailContainer : GameBehaviour
  {
    [SerializeField]
    private RawImage _thumbnailImage;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _count;
    [SerializeField]
    private Text _mana;
    [SerializeField]
    private GameObject _newObject;
    [SerializeField]
    private GameObject _cardContainer;
    [SerializeField]
    private GameObject[] _rarityContainerObjects;
    [SerializeField]
    private Text _rarity;
    [SerializeField]
    private Image _goldenCardIconImage;
    [SerializeField]
    private AnimatorHandler _animatorHandler;
    [SerializeField]
    private ThumbnailButton _thumbnailButton;
    [SerializeField]
    private ThumbnailButtonAnimation _thumbnailButtonAnimation;
    [SerializeField]
    private Sprite _raritySilver;
    [SerializeField]
    private Sprite _rarityGold;
    private TextAbbreviator _cardNameAbbreviator = new TextAbbreviator();

    public ThumbnailModel ThumbnailModel { get; private set; }

    public bool IsOn
    {
      get
      {
        return this._thumbnailButtonAnimation.IsOn;
      }
    }

    /// <summary>
    /// Assigned by GachaResultContainer.CreateThumbnailContainer; defaults to a no-op.
    /// </summary>
    public Action<ThumbnailContainer> touchHandler = (Action<ThumbnailContainer>) ((thumbnailContainer) => { });

    public void Initialize(ThumbnailModel thumbnailModel)
    {
      // Each Initialize call adds another subscription.
      this._thumbnailButton.onClickHandler += new Action(this.OnClick);
      // Starting off also plays the ToOff animation and the button sound when an animator is
      // present.
      this._thumbnailButtonAnimation.ChangeToggle(false);
      this.ThumbnailModel = thumbnailModel;
      this._cardNameAbbreviator.Initialize(this._name, "..");
      this._cardNameAbbreviator.SetText(thumbnailModel.Name);
      this._newObject.SetActive(thumbnailModel.IsNew);
      // Non-card rewards hide the card section entirely.
      if (thumbnailModel.Type == RewardType.Card)
      {
        this._cardContainer.SetActive(true);
        CardInfo cardInfo = CardInfo.Create(thumbnailModel.RewardId);
        // A null CardInfo skips filling the card fields.
        if (cardInfo != null)
        {
          this._thumbnailImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CardSmall, cardInfo.ImageId);
          this._mana.text = cardInfo.Cost.ToString();
          this._rarity.text = cardInfo.Rarity.ToString();
          this._goldenCardIconImage.gameObject.SetActive(cardInfo.IsGolden);
          if (this._rarityContainerObjects != null)
          {
            for (int index = 0; index < this._rarityContainerObjects.Length; ++index)
              this._rarityContainerObjects[index].SetActive(index + 1 == (int) cardInfo.Rarity);
          }
        }
      }
      else
        this._cardContainer.SetActive(false);
    }

    public void ChangeToggle(bool isOn)
    {
      this._thumbnailButtonAnimation.ChangeToggle(isOn);
    }

    public void OnClick()
    {
      this.touchHandler(this);
    }
  }
}
