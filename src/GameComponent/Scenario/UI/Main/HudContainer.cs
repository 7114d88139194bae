/*
 * Holds the skip button and tap icon objects and turns UI button calls into events. Initialize
 * hides both objects. The events start as empty delegates, so ClickScreen and ClickSkipButton do
 * nothing harmful when nobody has subscribed.
 */
namespace Mana.GameComponent.Scenario.UI.Main
{
    using System;
    using UnityEngine;

    /// <summary>
    /// HUDコンテナー
    /// </summary>
    public class HudContainer : GameBehaviour
    {
        [SerializeField]
        private GameObject _skipButtonObject;

        [SerializeField]
        private GameObject _tapIconObject;

        public event Action onScreenClicked = () => { };
        public event Action onSkipClicked = () => { };

        public void Initialize()
        {
            SetSkipButtonActive(false);
            SetTapIconActive(false);
        }

        public void SetSkipButtonActive(bool isActive)
        {
            _skipButtonObject.SetActive(isActive);
        }
        public void SetTapIconActive(bool isActive)
        {
            _tapIconObject.SetActive(isActive);
        }

        // ボタンから呼ぶ（全画面）
        public void ClickScreen()
        {
            onScreenClicked();
        }

        // ボタンから呼ぶ（スキップボタン）
        public void ClickSkipButton()
        {
            onSkipClicked();
        }
    }
}
