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

        /// <summary>
        /// Without animation the box is shown at once: the In animation is not played and the back
        /// key is left to the caller, which pushes its own.
        /// </summary>
        public new void Show(bool isAnimated)
        {
            if (isAnimated)
            {
                Show();
                return;
            }
            CachedGameObject.SetActive(true);
            IsOpen = true;
            SetTouchGuardClearAfterOpen();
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
