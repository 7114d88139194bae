/*
 * Pairs the attacking card with the defender's life model for an Attack command. The constructor
 * takes no battle log data and passes group id 0 and null for both the parent log data and the
 * follow-up function.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class AttackCommandBuildInfo : CommandBuildInfo
    {
        public AttackCommandBuildInfo(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            UserCard attackerUserCard,
            ILifeModel defenderLifeModel)
        :
            base(commandSource, CommandType.Attack.ToString(), battleInfo, battleTargetInfo, 0, null, null)
        {
            AttackerUserCard = attackerUserCard;
            DefenderLifeModel = defenderLifeModel;
        }

        //攻撃者カード情報
        public UserCard AttackerUserCard { get; private set; }

        //防御者のLifeModel
        public ILifeModel DefenderLifeModel { get; private set; }
    }
}
