using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Sets the life of every target (units and guardians) to its current life times the factor,
    /// rounded up, so that halving leaves a unit with 1 life alive. The result lists each change.
    /// </summary>
    public class ChangeLifeMultiCommand : LogicCommandBase
    {
        private readonly float _multiplyingFactor;

        public ChangeLifeMultiCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _multiplyingFactor = ((ChangeLifeCommandBuildInfo)commandBuildInfo).MultiplyingFactor;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var changeLifeTargets = new List<ChangeLifeTarget>();
            var helper = new BattleTargetInfoHelper(_battleInfo, _battleTargetInfo);
            foreach (var lifeModel in helper.GetMultiLifeModelWithoutTerrain().Where(model => model != null))
            {
                int beforeLife = (int)lifeModel.GetCurrentLife();
                uint afterLife = (uint)System.Math.Ceiling(beforeLife * _multiplyingFactor);
                _logicCommandAPI.ChangeLife(lifeModel, afterLife);
                var userCard = lifeModel as UserCard;
                changeLifeTargets.Add(new ChangeLifeTarget(
                    userCard != null ? userCard.ControllerUserId : ((BattleUser)lifeModel).UserId,
                    userCard != null ? (int)userCard.FieldIndex : -1,
                    beforeLife,
                    (int)lifeModel.GetCurrentLife()));
            }
            var resultData = new ChangeLifeCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _groupId, changeLifeTargets);
            return new LogicCommandResultInfo(resultData, true);
        }
    }

    /// <summary>
    /// One life change: whose (the user, and the unit's field index, -1 for the guardian), and the
    /// life before and after.
    /// </summary>
    public class ChangeLifeTarget
    {
        public ChangeLifeTarget(uint userId, int fieldIndex, int beforeLife, int afterLife)
        {
            UserId = userId;
            FieldIndex = fieldIndex;
            BeforeLife = beforeLife;
            AfterLife = afterLife;
        }

        public uint UserId { get; private set; }
        public int FieldIndex { get; private set; }
        public int BeforeLife { get; private set; }
        public int AfterLife { get; private set; }

        /// <summary>
        /// Life lost (positive) or gained (negative).
        /// </summary>
        public int ChangeLife { get { return BeforeLife - AfterLife; } }
    }

    public class ChangeLifeCommandResultData : LogicResultData
    {
        public ChangeLifeCommandResultData(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId, List<ChangeLifeTarget> changeLifeTargets)
            : base(commandName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            ChangeLifeTargets = changeLifeTargets;
        }

        public List<ChangeLifeTarget> ChangeLifeTargets { get; private set; }

        /// <summary>
        /// The life lost by all targets together.
        /// </summary>
        public int TotalChangeLifeValue { get { return ChangeLifeTargets.Sum(target => target.ChangeLife); } }
    }
}
