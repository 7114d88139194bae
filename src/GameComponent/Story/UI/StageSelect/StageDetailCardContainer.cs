/*
 * Shows one card reward in the stage detail window. It loads the card's image by image id, writes
 * the card name, and switches the golden frame and golden icon on or off together from the card's
 * golden flag.
 */
using Mana.Framework.GameComponent;
using Mana.Model.Card;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // StageDetailCardContainer
    //   card item reward component
    //
    public class StageDetailCardContainer : GameBehaviour {
        [SerializeField] private RawImage _cardImage;
        [SerializeField] private Text     _cardNameText;

        [SerializeField] private Image    _goldenCardIconImage;
        [SerializeField] private Image    _goldenCardFrameImage;

        //////////////////////////////////////////////////////////////////////
        // public method
        public void SetCard(CardInfo cardInfo) {
            _cardImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Card, cardInfo.ImageId);

            _cardNameText.text = cardInfo.Name;

            // Both golden images are set on every call, so a container reused for a non-golden
            // card after a golden one hides them again.
            _goldenCardFrameImage.gameObject.SetActive(cardInfo.IsGolden);
            _goldenCardIconImage.gameObject.SetActive(cardInfo.IsGolden);
        }
    }
}
