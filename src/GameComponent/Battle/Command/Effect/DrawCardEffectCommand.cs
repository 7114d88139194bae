/*
 * Shows one card draw for a single user and picks the presentation from the draw result. A penalty
 * draw is used when the library is empty, an over-limit draw when the hand is full, and otherwise
 * a normal draw. For the local player's normal draws it may also show a full-hand alert or a
 * last-card alert. The deck's remaining count is updated before the command waits for the hand
 * animation to finish.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DrawCardEffectCommand : ViewCommandBase
    {
        /// <summary> リザルトデータ </summary>
        private DrawCardCommandResultData _resultData;
    
        /// <summary> 引いたユーザーID </summary>
        private uint _userId;
    
        /// <summary> 引いたカードのID </summary>
        private uint _cardId;
    
        /// <summary> 引いたカードのシーケンシャルID </summary>
        private uint _seqId;
    
        /// <summary> ドロー結果 </summary>
        private DrawCardCommandResultData.DrawResultType _drawResult;
    
        /// <summary> 引いた時のダメージ </summary>
        private uint _damage;
    
        /// <summary> 残りドローできるカードの枚数 </summary>
        private int _remainingCardNumInLibrary;

        public DrawCardEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (DrawCardCommandResultData) resultData;
            _userId = _resultData.battleTargetInfo.GetSingleTargetUserId();
            _cardId = _resultData.DrewCardId;
            _seqId = _resultData.SeqId;
            _drawResult = _resultData.DrawResult;
            _damage = _resultData.DamageValue;
            _remainingCardNumInLibrary = _resultData.RemainingCardNumInLibrary;
        }

        /// <summary>
        /// Static, so it is shared by every instance across battles. This file only ever sets it to
        /// true, so the full-hand alert is raised from here at most once.
        /// </summary>
        private static bool _isDisplayedHandCardFull = false;

        public override IEnumerator ViewExecute()
        {
            var handCardController = _battleUI.GetHandCardController();
            AnimationResult result;
            switch (_drawResult)
            {
                // ライブラリがない時のドロー
                case DrawCardCommandResultData.DrawResultType.PenaltyDraw:
                    BattleSceneController.Instance.ShowAlert("BATTLE_SCENE_TOAST_DRAW_PENALTY");
                    // A penalty draw passes the damage value instead of a card.
                    result = handCardController.DrawPenalty(_userId, _damage);
                    break;
                // 手札がいっぱいでドロー
                case DrawCardCommandResultData.DrawResultType.LimitOverDraw:
                    BattleSceneController.Instance.ShowAlert("BATTLE_SCENE_TOAST_DRAW_CARD_WHEN_HAND_CARD_FULL");
                    result = handCardController.DrawCard(_userId, _cardId, _seqId, false);
                    break;
                // 通常ドロー   
                case DrawCardCommandResultData.DrawResultType.NormalDraw:
                    var user = _resultData.battleInfo.GetUserByUserId(_userId);
                    if (_resultData.battleInfo.IsSelfUser(user))
                    {
                        // The hand count is read before DrawCard below adds the new card. If the
                        // full-hand alert is not shown, a library count of exactly 1 shows the
                        // last-card alert instead. The two alerts never appear for the same draw.
                        if (handCardController.GetHandCardListByUserId(_userId).Count == Model.Config.MAX_HAND_CARD_NUM && !_isDisplayedHandCardFull)
                        {
                            _isDisplayedHandCardFull = true;
                            BattleSceneController.Instance.ShowAlert("BATTLE_SCENE_TOAST_HAND_CARD_FULL");
                        }
                        else if (_remainingCardNumInLibrary == 1)
                        {
                            BattleSceneController.Instance.ShowAlert("BATTLE_SCENE_TOAST_DRAW_CARD_LAST_ONE");
                        }
                    }
                    result = handCardController.DrawCard(_userId, _cardId, _seqId, true);
                    break;
                default:
                    throw new System.NotSupportedException();
            }

            // Set before the wait, so the deck counter changes while the draw animation is still
            // playing.
            _battleUI.GetDeckController().SetRemainNum(_resultData.battleInfo.IsSelfUser(_userId), _remainingCardNumInLibrary);
            while (!result.IsDone)
            {
                yield return null;
            }
        }
    }
}
