/*
 * Confirmation dialog for running a gacha several times: it shows the player's total resource, the
 * cost for the chosen count, and plus, minus and max buttons to pick the count. Show resets the
 * count to 1 and derives its upper bound from the buy limit and what the total can afford. The
 * three click handlers keep the count between 1 and that bound, toggle the buttons to match, and
 * refresh every label through UpdateText. Callers read the chosen count from ExecutionCount, for
 * example after the Ok callback inherited from GachaModalWindow.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Gacha;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;
using GuardProperty;
using System;
using Mana.Library.Animation;

namespace Mana.GameComponent.Gacha.UI.Modal
{
  public class GachaConfirmModalWindow : GachaModalWindow
  {
    /// <summary>
    /// Cap on executions used when no positive buy limit is given.
    /// </summary>
    private const int _MAX_COUNT = 10;
    [SerializeField]
    private Text _totalResourceText;
    [SerializeField]
    private Text _consumeResourceText;
    [SerializeField]
    private Text _countText;
    [SerializeField]
    private TextLocalization _commentText;
    [SerializeField]
    private Image _resourceGemImage;
    [SerializeField]
    private Image _resourceCoinImage;
    [SerializeField]
    private RawImage _resourceTicketImage;
    [SerializeField]
    private RawImage _gachaBannerImage;
    [SerializeField]
    private PatternButton _maxButton;
    [SerializeField]
    private PatternButton _minusButton;
    [SerializeField]
    private PatternButton _plusButton;
    [SerializeField]
    protected GameObject _buttonSCTObject;
    private int _total;
    private int _cost;
    /// <summary>
    /// Count and its bound are held in GuardInt wrappers and read or written through Value.
    /// </summary>
    private GuardInt _count;
    private GuardInt _currentMaxCount;

    /// <summary>
    /// Count chosen in the dialog, from 1 up to the current maximum.
    /// </summary>
    public int ExecutionCount
    {
      get
      {
        return (int) this._count;
      }
    }

    public void Show(
      int total,
      int cost,
      uint gachaHallId,
      GachaProduct.GachaResourceType resourceType,
      int buyLimit = -1)
    {
      this._minusButton.SetButtonEnabled(false);
      this._total = total;
      this._cost = cost;
      this._count = new GuardInt(1);
      // A buyLimit of 0 or less, including the default -1, falls back to 10.
      int num = buyLimit > 0 ? buyLimit : _MAX_COUNT;
      // Bounded by what can be afforded: total 250 and cost 30 give 8, so the maximum is min(10,
      // 8) = 8; a total below the cost gives 0, which leaves plus and max disabled, and a cost of
      // 0 throws.
      this._currentMaxCount = new GuardInt(Math.Min(num, this._total / this._cost));
      this._totalResourceText.text = this._total.ToString("N0");
      // All three icons are hidden first so the switch can show just the one matching
      // resourceType; any other resource type leaves all three hidden.
      this._resourceGemImage.gameObject.SetActive(false);
      this._resourceCoinImage.gameObject.SetActive(false);
      this._resourceTicketImage.gameObject.SetActive(false);
      // The ticket texture is loaded for every resource type, even when the ticket icon stays
      // hidden.
      this._resourceTicketImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GachaTicketIcon, gachaHallId);
      this._gachaBannerImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.GachaLanding, gachaHallId.ToString());
      // With a maximum of 1 or less the count cannot rise, so plus and max start disabled.
      this._plusButton.SetButtonEnabled(this._currentMaxCount.Value > 1);
      this._minusButton.SetButtonEnabled(false);
      this._maxButton.SetButtonEnabled(this._currentMaxCount.Value > 1);
      switch (resourceType)
      {
        case GachaProduct.GachaResourceType.Gem:
          this._resourceGemImage.gameObject.SetActive(true);
          break;
        case GachaProduct.GachaResourceType.Coin:
          this._resourceCoinImage.gameObject.SetActive(true);
          break;
        case GachaProduct.GachaResourceType.Ticket:
          this._resourceTicketImage.gameObject.SetActive(true);
          break;
      }
      // The extra button object is shown only under Japanese localization.
      this._buttonSCTObject.SetActive(GameSingleton<LocalizationManager>.Instance.IsJapanese());
      this.UpdateText();
      base.Show();
    }

    private void UpdateText()
    {
      // Consumed amount is cost times count: cost 30 and count 3 give "90", and the same string
      // fills the comment template along with the count.
      string str = (this._cost * this._count.Value).ToString();
      this._consumeResourceText.text = str;
      this._countText.text = this._count.Value.ToString();
      this._commentText.SetValue(new string[2]{ str, this._count.Value.ToString() });
    }

    public void OnClickPlusButton()
    {
      this._minusButton.SetButtonEnabled(true);
      // The count rises by one and is then clamped to the maximum; reaching the maximum disables
      // plus and max.
      this._count.Value = this._count.Value + 1;
      if (this._count.Value >= this._currentMaxCount.Value)
      {
        this._plusButton.SetButtonEnabled(false);
        this._maxButton.SetButtonEnabled(false);
        this._count.Value = this._currentMaxCount.Value;
      }
      this.UpdateText();
    }

    public void OnClickMinusButton()
    {
      this._maxButton.SetButtonEnabled(true);
      this._plusButton.SetButtonEnabled(true);
      // The count drops by one and is clamped to at least 1, where minus is disabled; plus and max
      // are re-enabled whatever the result.
      this._count.Value = this._count.Value - 1;
      if (this._count.Value <= 1)
      {
        this._minusButton.SetButtonEnabled(false);
        this._count.Value = 1;
      }
      this.UpdateText();
    }

    public void OnClickMaxButton()
    {
      // Jumps straight to the maximum, so only minus stays usable.
      this._count.Value = this._currentMaxCount.Value;
      this._maxButton.SetButtonEnabled(false);
      this._plusButton.SetButtonEnabled(false);
      this._minusButton.SetButtonEnabled(true);
      this.UpdateText();
    }

    public enum Button
    {
      Plus,
      Minus,
      Max,
    }
  }
}
