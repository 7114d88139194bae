/*
 * Plays a configured sound effect through GameAudioManager each time the button on the same object
 * raises onClick, whatever the field names say. An empty effect name makes PlaySE return without
 * playing anything.
 */
using UnityEngine;
using DG.Tweening;
using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Common.Sound
{
    /// <summary>
    /// Button用データ抽出クラス
    /// </summary>
    [RequireComponent(typeof(UIGameButton))]
    public class ButtonSESetter : GameBehaviour
    {
        [SerializeField]
        private GameAudioManager.BankType _pointerDownBankType;
        [SerializeField]
        private string _pointerDownSEName;

        private UIGameButton _uiGameButton;
        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            _uiGameButton = this.GetComponent<UIGameButton>();
            _uiGameButton.onClick.AddListener(_OnPointerUp);
        }

        //押した時のSE
        void _OnPointerUp()
        {
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(_pointerDownBankType, _pointerDownSEName);
        }
    }
}
