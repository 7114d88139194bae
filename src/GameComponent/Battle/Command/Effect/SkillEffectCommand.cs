/*
 * Presents a skill's activation for any skill whose timing is not AuraCheck. It may show a
 * localized auto guide for the skill and, for creature cards, play the field card's trigger
 * ability animation. _ShouldShowAutoGuide decides on the guide from the skill description and the
 * command source type, and the guide gets no card info when the source is a battle user ability.
 * AuraCheck skills show nothing, and the coroutine never waits.
 */
using System.Collections;

using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.UI.Field;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class SkillEffectCommand : ViewCommandBase
    {
        private SkillLogicResultData _resultData;
	
	       public SkillEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (SkillLogicResultData)resultData;
        }

        public override IEnumerator ViewExecute()
        {
            if (this._resultData.skill.timingType != Mana.Model.Battle.Skill.TimingType.AuraCheck)
            {
                if (this._ShouldShowAutoGuide())
                {
                    if(this._commandSource.sourceType == ViewCommandSource.SourceType.BattleUserAbility)
                    {
                      this._viewCommandAPI.ShowLocalizedAutoGuide(null, this._resultData.skill);
                    }
                    else
                    {
                      this._viewCommandAPI.ShowLocalizedAutoGuide(this._commandSource.cardInfo, this._resultData.skill);
                    }
                }

                // スキルによる表示
                if (this._commandSource.sourceType == ViewCommandSource.SourceType.UserCard 
                    && this._commandSource.cardInfo.IsCreature())
                {
                    FieldCard fieldCard = _battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(_commandSource.userId, _commandSource.fieldIndex);

                    // The trigger animation plays only while the card in the source slot still has
                    // the source's sequential card id, so a different card now sitting in that
                    // slot is not animated.
                    if (fieldCard != null && this._commandSource.hasTriggerIconAbility)
                    {
                        if (fieldCard.GetUserCard() != null && fieldCard.GetUserCard().SequentialCardId == this._commandSource.sequentialCardId)
                        {
                            fieldCard.PlayTriggerAbility();
                        }
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// Returns false for an empty description and for source types not listed. Player sources
        /// show the guide unless the card is awakening and the source user is the self user.
        /// UserCard and BattleUserAbility sources show it whenever a description exists.
        /// </summary>
        private bool _ShouldShowAutoGuide()
        {
            if (string.IsNullOrEmpty(this._resultData.skill.Description))
            {
                return false;
            }

            if (this._commandSource.sourceType == ViewCommandSource.SourceType.Player)
            {
                // 進化時は守護獣のスキルを受けないので、演出発生源の判定もスキップする
                if (this._commandSource.cardInfo.IsAwakening() && this._resultData.battleInfo.IsSelfUser(this._commandSource.userId))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (this._commandSource.sourceType == ViewCommandSource.SourceType.UserCard)
            {
                return true;
            }
            else if (this._commandSource.sourceType == ViewCommandSource.SourceType.BattleUserAbility)
            {
                return true;
            }
            return false;
        }
    }
}
