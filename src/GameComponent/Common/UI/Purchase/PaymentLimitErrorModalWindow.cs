/*
 * A payment limit error dialog. It fills two localized texts from an age and a yen amount before
 * showing, and on OK it hides and runs onOkClicked.
 */
using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class PaymentLimitErrorModalWindow : ModalWindow
    {
        [UnityEngine.SerializeField] private TextLocalization _titleText = null;
        [UnityEngine.SerializeField] private TextLocalization _contentsText = null;

        public event Action onOkClicked = () => { };
        public PaymentLimitErrorModalWindow() : base()
        {
        }

        public void Show(int maxAge, int paymentLimitYen)
        {
            _SyncData(maxAge, paymentLimitYen);
            base.Show();
        }

        private void _SyncData(int maxAge, int paymentLimitYen)
        {
            // The title gets one more than maxAge, and the amount gets digit grouping. For
            // example, maxAge 15 and 5000 give "16" and "5,000" under a comma-grouping culture.
            var age = maxAge + 1;
            _titleText.SetValue(age.ToString());

            var yen = string.Format("{0:#,0}", paymentLimitYen);
            _contentsText.SetValue(yen);
        }

        public void ClickOkButton()
        {
            Hide();
            CallbackUtil.Run(onOkClicked);
        }
    }
}
