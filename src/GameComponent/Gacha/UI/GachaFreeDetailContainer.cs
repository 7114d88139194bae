/*
 * Adds a free-execution tap to the gacha detail panel, which reports Button.Free through the
 * touchHandler it inherits, and adds two serialized error texts.
 */
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
    public class GachaFreeDetailContainer : GachaDetailContainer
    {
        [SerializeField]
        protected Text _singleExecuteErrorText;

        [SerializeField]
        protected Text _multiExecuteErrorText;

        public void OnClickPurchaseForFree()
        {
            touchHandler(Button.Free);
        }
    }
}
