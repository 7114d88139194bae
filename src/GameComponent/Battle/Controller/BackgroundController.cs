/*
 * Forwards background selection and visibility to the serialized BackgroundContainer. Initialize
 * applies the battle's initial background id, and ChangeBackground can switch it later.
 */
using Mana.GameComponent.Battle.UI.Background;
using Mana.Model.Battle;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// 背景の管理
    /// </summary>
    public class BackgroundController : GameBehaviour
    {
        [SerializeField]
        private BackgroundContainer _backgroundContainer;

        private BattleInfo _battleInfo;
        private BattleUI _battleUI;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            _battleUI = battleUI;

            ChangeBackground(battleInfo.InitParam.BackgroundId);
        }

        /// <summary>背景を入れ替える</summary>
        public void ChangeBackground(uint backgroundId)
        {
            // Re-initializes the same container with the new id instead of creating another one,
            // so Show and Hide keep acting on it.
            _backgroundContainer.Initialize(backgroundId);
        }

        /// <summary>
        /// 背景を表示する
        /// </summary>
        public void ShowBackground()
        {
            _backgroundContainer.Show();
        }

        /// <summary>
        /// 背景を非表示にする
        /// </summary>
        public void HideBackground()
        {
            _backgroundContainer.Hide();
        }
    }
}
