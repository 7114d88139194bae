/*
 * Fills one row of the card drop-rate list: image, name, rarity, card type label and icon,
 * probability text, alliance image and golden-card markers. Each serialized reference is optional,
 * and a null one is skipped. The two images load asynchronously and stay black and empty until
 * their texture arrives; those loads are gathered into the disposable that SetCardInfo returns, so
 * the owner can cancel them. Tapping the row passes the stored CardInfo to onClickHandler.
 */
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Mana.Resource;

namespace Mana.GameComponent.Gacha.UI
{
    public class CardLotListContainer : GameBehaviour
    {
        [SerializeField] private RawImage                         _image                  = null;
        [SerializeField] private Text                             _name                   = null;
        [SerializeField] private Text                             _rarity                 = null;
        [SerializeField] private Text                             _type                   = null;
        [SerializeField] private Text                             _lot                    = null;
        [SerializeField] private RawImage                         _aliance                = null;
        [SerializeField] private RawImage                         _typeImage              = null;
        [SerializeField] private Texture                          _unitIconTexture        = null;
        [SerializeField] private Texture                          _spellIconTexture       = null;
        [SerializeField] private Texture                          _awakeningIconTexture   = null;
        [SerializeField] private GameObject                       _goledenCardIconObject  = null;
        [SerializeField] private GameObject                       _goledenCardFrameObject = null;
        /// <summary>
        /// This starts as a no-op, so OnThumbnailClick does nothing until an owner assigns a
        /// handler.
        /// </summary>
        public System.Action<CardInfo>                            onClickHandler          = a => {};

        private CardInfo                       _cardInfo        = null;
        /// <summary>
        /// These localization keys are indexed by Rarity minus one, so Rarity 1 reads index 0 and
        /// Rarity 5 reads the LEGENDARY key.
        /// </summary>
        private readonly string[]              _RARITY_TEXT     = { "COMMON_CARD_RARITY_COMMON",   // [0]
                                                                   "COMMON_CARD_RARITY_UNCOMMON", // [1]
                                                                   "COMMON_CARD_RARITY_RARE",     // [2]
                                                                   "COMMON_CARD_RARITY_EPIC",     // [3]
                                                                   "COMMON_CARD_RARITY_LEGENDARY" // [4]
                                                                 };


        /// <summary>
        /// The member names double as localization keys through ToString.
        /// </summary>
        private enum _TextType
        {
            GACHA_CARD_LOT_LIST_GOLEDEN_CARD,
            GACHA_CARD_LOT_LIST_SPELL,
            GACHA_CARD_LOT_LIST_UNIT,
            GACHA_CARD_LOT_LIST_AWAKENING,
        }

        /// <summary>
        /// The returned CompositeDisposable holds both texture-load subscriptions. Disposing it
        /// before a load finishes stops that callback from writing into this row, which matters
        /// when pooled rows are reused for another card.
        /// </summary>
        public System.IDisposable SetCardInfo( CardInfo cardInfo, string probability )
        {
            var subscription = new UniRx.CompositeDisposable();

            _cardInfo = cardInfo;
            if ( _image != null )
            {
                // Clearing the texture and setting it black first keeps a reused row from showing
                // the previous card's image while the new one loads.
                _image.texture = null;
                _image.color = Color.black;
                TeldaRel.Singleton<ResourceManager>.Instance
                    .LoadAsyncTexture<Texture>( ResourceManager.TextureType.CardSmall, cardInfo.ImageId )
                    .Subscribe( texture =>
                        {
                            _image.texture = texture;
                            _image.color = Color.white;
                        } )
                    .AddTo( subscription );
            }
            if ( _name != null )
            {
                _name.text = cardInfo.Name;
            }
            if ( _rarity != null )
            {
                // A Rarity outside 1 to 5 indexes outside the array and throws.
                _rarity.text = GameSingleton<LocalizationManager>.Instance.GetText( _RARITY_TEXT[cardInfo.Rarity - 1] );
            }
            if ( _type != null )
            {
                // Creatures map to the unit key, sorceries to the spell key, and every other card
                // falls to the awakening key; the icon below follows the same order.
                _type.text = GameSingleton<LocalizationManager>.Instance.GetText( cardInfo.IsCreature() ? _TextType.GACHA_CARD_LOT_LIST_UNIT.ToString() : cardInfo.IsSorcery() ? _TextType.GACHA_CARD_LOT_LIST_SPELL.ToString() : _TextType.GACHA_CARD_LOT_LIST_AWAKENING.ToString() );
            }
            if ( _typeImage != null )
            {
                _typeImage.texture = cardInfo.IsCreature() ? _unitIconTexture : cardInfo.IsSorcery() ? _spellIconTexture : _awakeningIconTexture;
            }
            if ( _lot != null )
            {
                _lot.text = probability;
            }
            if ( _aliance != null )
            {
                _aliance.texture = null;
                _aliance.color = Color.black;
                TeldaRel.Singleton<ResourceManager>.Instance
                    .LoadAsyncTexture<Texture>( ResourceManager.TextureType.AllianceMedium, cardInfo.AllianceId )
                    .Subscribe( texture =>
                        {
                            _aliance.texture = texture;
                            _aliance.color = Color.white;
                        } )
                    .AddTo( subscription );
            }
            if ( _goledenCardIconObject != null )
            {
                // The icon and frame both follow IsGolden, so a reused row hides them again for a
                // card that is not golden.
                _goledenCardIconObject.SetActive( cardInfo.IsGolden );
            }
            if ( _goledenCardFrameObject != null )
            {
                _goledenCardFrameObject.SetActive( cardInfo.IsGolden );
            }

            return subscription;
        }

        public void OnThumbnailClick()
        {
            onClickHandler( _cardInfo );
        }
    }
}
