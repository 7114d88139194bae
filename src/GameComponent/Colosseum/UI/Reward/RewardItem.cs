/*
 * Fills one reward row from an item type code and a count. SetData picks a localization key and a
 * thumbnail source from the type code, then passes them to the private setters, which write into
 * the serialized text and image fields. The count setter also hides the whole row when the count
 * is zero.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Reward
{
    /// <summary>
    /// 報酬一覧の個々の報酬。
    /// </summary>
    public class RewardItem : GameBehaviour
    {
        /// <summary>
        /// アイテム名。
        /// </summary>
        [SerializeField]
        private Mana.GameComponent.Common.UI.UGUICustom.TextLocalization _itemNameText = null;

        /// <summary>
        /// アイテム画像。
        /// </summary>
        [SerializeField]
        private RawImage _thumbImage = null;

        /// <summary>
        /// 渡す数。
        /// </summary>
        [SerializeField]
        private Mana.GameComponent.Common.UI.UGUICustom.TextLocalization _numText = null;

        /// <summary>
        /// データを設定します。
        /// </summary>
        /// <param name="itemType">アイテムの種別。</param>
        /// <param name="num"> 渡す数。</param>
        public void SetData(uint itemType, uint num)
        {
            // The type code is also the texture ID for item and ticket thumbnails; the title item
            // instead uses a fixed ID from Model.Config.
            uint thumbId = itemType;
            string textKey;
            // Only types 1, 2, 8 and 5 have their own key. Every other type, whatever its range,
            // gets the gacha ticket key, so the text choice and the image choice below are made
            // independently of each other.
            switch (itemType)
            {
                case 1:
                    textKey = "COMMON_ITEM_GEM";
                    break;
                case 2:
                    textKey = "COMMON_ITEM_DUST";
                    break;
                case 8:
                    textKey = "COMMON_ITEM_COIN";
                    break;
                case 5:
                    textKey = "COLOSSEUM_SPECIAL_TITLE";
                    break;
                default: //ガチャチケット
                    textKey = "COMMON_ITEM_GACHA_TICKET";
                    break;
            }

            // Type 5 is tested first, so it never reaches the threshold comparison. Example: type
            // 8 gets the coin key and, if 8 is below TICKET_ITEM_THRESHOLD, the Item texture with
            // ID 8; a type at or above the threshold loads from the gacha ticket thumbnails
            // instead.
            if (itemType == 5)
            {
                //称号アイテム
                _SetTitleImage();
            }
            else if (itemType < Model.Config.TICKET_ITEM_THRESHOLD)
            {
                //通常アイテム
                _SetImage(thumbId);
            }
            else
            {
                //チケットアイテム
                _SetGachaImage(thumbId);
            }
            // Name and count are set after the image. The count setter may deactivate the object,
            // but the texture and text stay assigned.
            _SetName(textKey);
            _SetNum(num);
        }

        /// <summary>
        /// アイテム画像の設定。
        /// </summary>
        /// <param name="imageId">画像ID。</param>
        private void _SetImage(uint imageId)
        {
            _thumbImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.Item, imageId);
        }

        /// <summary>
        /// ガチャチケット画像の設定。
        /// </summary>
        /// <param name="imageId">画像ID。</param>
        private void _SetGachaImage(uint imageId)
        {
            _thumbImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.GachaTicketThumbnail, imageId);
        }

        /// <summary>
        /// 称号アイテム画像の設定。
        /// </summary>
        private void _SetTitleImage()
        {
            _thumbImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.Item, Model.Config.TITLE_ITEM_IMAGE_ID);
        }

        /// <summary>
        /// アイテム名設定。
        /// </summary>
        /// <param name="textKey">ローカライズキー。</param>
        private void _SetName(string textKey)
        {
            _itemNameText.SetValue(new string[] { LocalizationManager.Instance.GetText(textKey) });
        }

        /// <summary>
        /// アイテム数設定。
        /// </summary>
        /// <param name="num">数。</param>
        private void _SetNum(uint num)
        {
            _numText.SetValue(new string[] { num.ToString() });
            // A zero count hides the entire row instead of showing 0, so entries that give nothing
            // drop out of the layout.
            CachedGameObject.SetActive(num == 0 ? false : true);
        }
    }
}
