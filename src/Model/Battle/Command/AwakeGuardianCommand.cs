using Mana.Model.Battle.Skill;
using Mana.Repository.MasterData;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Awakens the target user's guardian for a number of turns; when an awakened guardian is
    /// named, it takes the place of the current one (with its guardian power) until the awakening
    /// ends and the first guardian comes back.
    /// </summary>
    public class AwakeGuardianCommand : LogicCommandBase
    {
        private readonly uint _awakeTurnCount;
        private readonly uint _awakeGuardianId;

        public AwakeGuardianCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (AwakeGuardianCommandBuildInfo)commandBuildInfo;
            _awakeTurnCount = buildInfo.AwakeTurnCount;
            _awakeGuardianId = buildInfo.AwakeGuardianId;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var user = _battleInfo.GetUserByUserId(_battleTargetInfo.GetSingleTargetUserId());
            user.Awake(_awakeTurnCount);
            if (_awakeGuardianId != 0 && _awakeGuardianId != user.GuardianId)
            {
                var guardianModel = GuardianRepository.GetRepository().CreateById(_awakeGuardianId);
                var skill = new BattleSkill(guardianModel.SkillId, SkillKeywordRepository.GetKeyToSkillKeywordModelMap());
                user.SetGuardian(new Guardian(guardianModel, skill, null));
            }
            var resultData = new AwakeGuardianCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _groupId, _awakeTurnCount, user.GuardianId);
            return new LogicCommandResultInfo(resultData, true);
        }
    }

    public class AwakeGuardianCommandResultData : LogicResultData
    {
        public AwakeGuardianCommandResultData(string commandName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId, uint awakeTurnCount, uint guardianId)
            : base(commandName, commandSource, battleInfo, battleTargetInfo, groupId)
        {
            AwakeTrunCount = awakeTurnCount;
            GuardianId = guardianId;
        }

        /// <summary>
        /// The turns the awakening lasts (the view reads this name).
        /// </summary>
        public uint AwakeTrunCount { get; private set; }

        public uint GuardianId { get; private set; }
    }
}
