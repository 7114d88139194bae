/*
 * Picks the CPU's next move from scripted entries and falls back to an EvaluationFunctionAILogic.
 * Think selects the entries for the current round and uses ActionCount from the base class as the
 * index of the next one. _ToAction turns that entry into a CPUActionInfo. A null from _ToAction,
 * or a round with no entries, hands the decision to the evaluation logic. Once a round's entries
 * are used up, the turn ends.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.CPU {
    /// <summary>
    /// Plays the CPU's moves that the battle's manual AI list scripts (tutorial and story
    /// battles): the entries of the current round (turn count of one side) run in id order, one
    /// per action. A round without entries, or a scripted move that cannot be made (the card is
    /// not in hand), is left to the evaluation logic.
    /// </summary>
    public class ManualAILogic : CPUAILogicBase {
        private readonly EvaluationFunctionAILogic _evaluationFunctionAILogic;

        public ManualAILogic(EvaluationFunctionAILogic evaluationFunctionAILogic) {
            _evaluationFunctionAILogic = evaluationFunctionAILogic;
        }

        public override CPUActionInfo Think(BattleInfo battleInfo) {
            // Turn counts both users' turns, so integer division pairs them: turns 1 and 2 give
            // round 1, and turns 3 and 4 give round 2.
            uint round = (battleInfo.Turn + 1) / 2;
            // A missing list counts as empty. Delay entries are left out, so they never take an
            // action slot.
            List<CpuManualAIModel> entries = (battleInfo.InitParam.CpuManualAIList ?? new List<CpuManualAIModel>())
                .Where(model => model.TurnNum == round && model.ManualAIType != ManualAIType.Delay)
                .OrderBy(model => model.ID)
                .ToList();
            if (ActionCount >= entries.Count) {
                // Once a scripted round has run out of entries, the turn ends. Only a round with
                // no entries at all is left to the evaluation logic.
                return entries.Count > 0 ? CPUActionInfo.CreateTurnEndAction() : _evaluationFunctionAILogic.Think(battleInfo);
            }
            var action = _ToAction(entries[ActionCount], battleInfo);
            return action ?? _evaluationFunctionAILogic.Think(battleInfo);
        }

        private static CPUActionInfo _ToAction(CpuManualAIModel model, BattleInfo battleInfo) {
            var cpu = battleInfo.OpponentUser;
            var player = battleInfo.SelfUser;
            switch (model.ManualAIType) {
                case ManualAIType.AttackUnit:
                    // The target is left null because BattleLogic.Attack finds the defender itself
                    // from the attacker's line.
                    return CPUActionInfo.CreateAttackAction((uint)model.FieldIndex, null);
                case ManualAIType.TurnEnd:
                    return CPUActionInfo.CreateTurnEndAction();
                case ManualAIType.Summon:
                    // The first card in hand with the scripted card id is used. If there is none,
                    // null sends the move to the evaluation logic.
                    var cardInfo = cpu.CardInfoListInHand.FirstOrDefault(card => card.ID == model.CardId);
                    if (cardInfo == null) {
                        return null;
                    }
                    BattleTargetInfo drop;
                    switch (model.DropTargetType) {
                        case ManualAIDropTargetType.CpuGuardian:
                            drop = new BattleTargetInfo(cpu.UserId, cpu.UserId);
                            break;
                        case ManualAIDropTargetType.PlayerGuardian:
                            drop = new BattleTargetInfo(cpu.UserId, player.UserId);
                            break;
                        // Any other drop type places the card on the CPU's own field cell at
                        // FieldIndex.
                        default:
                            drop = new BattleTargetInfo(cpu.UserId, new TargetFieldArea((uint)model.FieldIndex, cpu.UserId));
                            break;
                    }
                    BattleTargetInfo choice = null;
                    if (model.ChoiceSideType != ManualAIChoiceSideType.None) {
                        var sideUserId = model.ChoiceSideType == ManualAIChoiceSideType.Player ? player.UserId : cpu.UserId;
                        // A guardian choice targets the chosen side's guardian. Any other choice
                        // targets the cell at ChoiceIndex on that side's field.
                        choice = model.ChoiceTargetType == ManualAIChoiceTargetType.Guardian
                            ? new BattleTargetInfo(cpu.UserId, sideUserId)
                            : new BattleTargetInfo(cpu.UserId, new TargetFieldArea((uint)model.ChoiceIndex, sideUserId));
                    }
                    return CPUActionInfo.CreateUseCardAction(cardInfo, drop, choice);
                default:
                    // Any other entry type gives null, which Think replaces with the evaluation
                    // logic's move.
                    return null;
            }
        }
    }
}
