/*
 * Before a card's use plays out, shows the start-of-use tutorial for the local player's cards and
 * holds the coroutine until the tutorial reports that it has finished. It then plays a spell sound
 * effect for any card that is not a creature, whichever player used it.
 */
using System.Collections;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Tutorial;
using Mana.GameComponent.Battle.Command.EffectLogic;

using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Battle.Command.Effect
{
    // カード使用開始時に表示するエフェクト
    public class UseCardStartEffectCommand : ViewCommandBase
    {
        private BattleInfo _battleInfo;
        private uint _callerUserId;
        private uint _cardId;
        private bool _isCreature;

        public UseCardStartEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _battleInfo = resultData.battleInfo;
            _callerUserId = resultData.commandSource.userId;
            _cardId = resultData.commandSource.cardInfo.ID;
            // The creature check is taken once, at construction, from the card info.
            _isCreature = resultData.commandSource.cardInfo.IsCreature();
        }

        public override IEnumerator ViewExecute()
        {
            if (_battleInfo.IsSelfUser(_callerUserId))
            {
                //チュートリアルを表示
                //※チュートリアル中のため少し処理がつながりにくい形になっています
                bool isTutorialFinished = false;
                _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleUseCardStarted, _cardId, () => {
                    isTutorialFinished = true;
                });

                // Checked once per frame; the coroutine continues only after the tutorial
                // controller has run the callback.
                while (!isTutorialFinished) {
                    yield return null;
                }
            }

            //クリーチャー以外でカード詠唱時にSEを鳴らす
            if (!_isCreature)
            {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_044_spell_use");
            }

            yield break;
        }

    }
}
