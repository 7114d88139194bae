/*
 * Keeps each player's life number on the battle screen in step with the battle data. Each update
 * shows the value, tints the text from a gradient by life over current max life, and can change
 * the field guardian's background. Damage animations play on the life texts or on the life
 * containers. Inititalize must run first, because the other methods read the stored BattleInfo,
 * the BattleUI and the cached animator handlers. Every life update also checks whether the climax
 * music should start, and after it starts a flag blocks any later request.
 */
using TeldaRel;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using Mana.Model.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.Controller
{
    public class LifeController : GameBehaviour
    {
        /// <summary>
        /// The names of these values are passed as strings to AnimatorHandler.Play, so renaming one
        /// changes the animation state that is requested.
        /// </summary>
        private enum LifeTextAnimationName
        {
            Damage,
        }

        [SerializeField]
        GuardianLifeContainer _selfLifeContainer;
        [SerializeField]
        GuardianLifeContainer _opponentLifeContainer;

        [SerializeField]
        Text _selfLifeText;
        [SerializeField]
        Text _opponentLifeText;
        [SerializeField]
        Gradient _lifeTextGradient;
        AnimatorHandler _selfLifeTextAnimatorHandler;
        AnimatorHandler _opponentLifeTextAnimatorHandler;

        /// <summary>
        /// Fraction of max life at or below which the climax music starts; _CheckAndStopCurrentBGM
        /// rounds the product up.
        /// </summary>
        static readonly float _CLIMAX_LIFE_PERCENTAGE_THERSHOLD = 0.25f;
        /// <summary>
        /// Set once the climax music has been requested and never cleared in this class, so the
        /// request happens at most once per controller instance.
        /// </summary>
        bool _isPlayedClimaxBGM;

        BattleInfo _battleInfo;
        BattleUI _battleUI;

        public void Inititalize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            _battleUI = battleUI;

            // The handlers are taken from the life text objects themselves, so each text needs an
            // AnimatorHandler component.
            _selfLifeTextAnimatorHandler = _selfLifeText.GetComponent<AnimatorHandler>();
            _opponentLifeTextAnimatorHandler = _opponentLifeText.GetComponent<AnimatorHandler>();
            // Fills both labels from the starting data without the guardian background change;
            // these calls can already start the climax music if a player begins at low life.
            UpdateLifeLabelByUserId(_battleInfo.SelfUser.UserId, (uint)_battleInfo.SelfUser.Life, false);
            UpdateLifeLabelByUserId(_battleInfo.OpponentUser.UserId, (uint)_battleInfo.OpponentUser.Life, false);
        }
        public void PlayDamageAnimation(uint userId)
        {
            // Any id other than the self user's selects the opponent text.
            var t_selectedTextAnimationHandler = (_battleInfo.SelfUser.UserId == userId)
                 ? _selfLifeTextAnimatorHandler : _opponentLifeTextAnimatorHandler;
            t_selectedTextAnimationHandler.Play(LifeTextAnimationName.Damage.ToString(), false);
        }
        public void UpdateLifeLabelByUserId(uint userId, uint life, bool withBackgroundAnimation = true)
        {
            if (_battleInfo.SelfUser.UserId == userId)
            {
                _selfLifeText.text = life.ToString();
                // Example: life 15 with CurrentMaxLife 20 gives 0.75, which picks the colour three
                // quarters along the gradient.
                var t_lifeRatio = ((float)life) * 1f / _battleInfo.SelfUser.CurrentMaxLife;
                _selfLifeText.color = _lifeTextGradient.Evaluate(t_lifeRatio);
                _CheckAndStopCurrentBGM(life, (uint)_battleInfo.SelfUser.CurrentMaxLife);
            }
            else
            {
                _opponentLifeText.text = life.ToString();
                var t_lifeRatio = ((float)life) * 1f / _battleInfo.OpponentUser.CurrentMaxLife;
                _opponentLifeText.color = _lifeTextGradient.Evaluate(t_lifeRatio);
                _CheckAndStopCurrentBGM(life, (uint)_battleInfo.OpponentUser.CurrentMaxLife);
            }

            if (withBackgroundAnimation)
            {
                var t_fieldGuardian = _battleUI.GetGuardianController().GetFieldGuardianByUserId(userId);
                t_fieldGuardian.ChangeBackgroundAnimation();
            }
        }
        public void PlayDirectAttackLifeAnimationByUserId(uint targetUserId)
        {
            // Unlike the other methods, this compares against BattleGameInfo.Instance rather than
            // the stored _battleInfo; any other id plays on the opponent container.
            if (BattleGameInfo.Instance.GetSelfUser().UserId == targetUserId)
            {
                _selfLifeContainer.PlayLifeDamageAnimation();
            }
            else
            {
                _opponentLifeContainer.PlayLifeDamageAnimation();
            }
        }

        public void CheckAndStopCurrentBGM()
        {
            // Compares the two life ratios and checks only the lower one; on a tie the opponent's
            // values are used.
            if (_battleInfo.SelfUser.Life / (float)_battleInfo.SelfUser.CurrentMaxLife
                < _battleInfo.OpponentUser.Life / (float)_battleInfo.OpponentUser.CurrentMaxLife)
            {
                _CheckAndStopCurrentBGM((uint)_battleInfo.SelfUser.Life, (uint)_battleInfo.SelfUser.CurrentMaxLife);
            }
            else
            {
                _CheckAndStopCurrentBGM((uint)_battleInfo.OpponentUser.Life, (uint)_battleInfo.OpponentUser.CurrentMaxLife);
            }
        }

        public void _CheckAndStopCurrentBGM(uint life, uint maxLife)
        {
            if (_isPlayedClimaxBGM) return;
            // Music starts only when life is below max and at or under the rounded-up quarter: max
            // 20 gives 5, max 10 gives ceil(2.5) = 3, so 3 of 10 triggers it but full life never
            // does.
            if (life < maxLife && life <= Mathf.CeilToInt(maxLife * _CLIMAX_LIFE_PERCENTAGE_THERSHOLD))
            {
                GameAudioManager.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_btl_climax", null, true);
                _isPlayedClimaxBGM = true;
            }
        }
    }
}
