/*
 * Shows a generic item reward as an icon plus a count, loading the icon from the item texture set
 * by the given image id.
 */
using Mana.Framework.GameComponent;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // StageDetailItemContainer
    //   general item reward component
    //
    public class StageDetailItemContainer : GameBehaviour {
        [SerializeField] private Text _numText;
        [SerializeField] private RawImage _itemImage;

        //////////////////////////////////////////////////////////////////////
        // public method
        public void SetNum(uint itemImageId, int num) {
            _SetNumText(num);
            // The image id alone chooses the icon, so the caller decides which item the number
            // belongs to; the detail window passes a fixed id per reward type.
            _itemImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, itemImageId);
        }

        private void _SetNumText(int num) {
            // Count is prefixed with x, e.g. 3 becomes x3.
            _numText.text = string.Format("x{0}", num);
        }
    }
}
