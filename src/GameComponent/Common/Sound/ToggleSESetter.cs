/*
 * Plays the on or off sound effect from one bank each time the ToggleButton on the same object
 * reports a change, choosing by the new state. An empty name for that state plays nothing.
 */
using UnityEngine;
using DG.Tweening;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Common.Sound
{
    /// <summary>
    /// Toggle用データ抽出クラス
    /// </summary>
    [RequireComponent(typeof(ToggleButton))]
    public class ToggleSESetter : GameBehaviour
    {
        [SerializeField]
        private GameAudioManager.BankType _bankType;
        [SerializeField]
        private string _onSEName;
        [SerializeField]
        private string _offSEName;

        private ToggleButton _toggleButton;

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            _toggleButton = this.GetComponent<ToggleButton>();
            _toggleButton.onChanged += _OnChanged;
        }

        //切り替わったとき（カーソルを動かしたとき）のSE
        void _OnChanged(bool isOn)
        {
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(_bankType, isOn ? _onSEName : _offSEName, false, null);
        }

    }
}
