/*
 * Shows a gacha ticket reward from an already loaded texture, a ticket name and a count; unlike
 * the item container it loads nothing itself.
 */
using Mana.Framework.GameComponent;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // StageDetailTicketContainer
    //   ticket item reward component
    //
    public class StageDetailTicketContainer : GameBehaviour {
        [SerializeField] private Text _ticketNumText;
        [SerializeField] private Text _ticketNameText;
        [SerializeField] private RawImage _itemImage;

        //////////////////////////////////////////////////////////////////////
        // public method
        public void SetTicketInfo(Texture itemTexture, string ticketName, int num) {
            _SetNumText(num);
            _ticketNameText.text = ticketName;
            _itemImage.texture = itemTexture;
        }

        private void _SetNumText(int num) {
            // Same x-prefix format as the item container, e.g. 2 gives x2.
            _ticketNumText.text = string.Format("x{0}", num);
        }
    }
}
