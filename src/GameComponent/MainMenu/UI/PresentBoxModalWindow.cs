using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.MainMenu.UI
{
    public class PresentBoxModalWindow : ModalWindow
    {
        private enum _BackgroundTrigger
        {
            Close
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// Empty name means no animation is played on hide, while closing plays the Out trigger.
        /// </summary>
        protected override string _GetHideAnimationName()
        {
            return string.Empty;
        }

        protected override string _GetCloseAnimationName()
        {
            return WindowTrigger.Out.ToString();
        }
    }
}
