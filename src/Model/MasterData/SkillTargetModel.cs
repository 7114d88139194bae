using Mana.Model.Battle.Skill;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Skill target master row: how targets are chosen (Select), on which side and place, which kinds
    /// of object count (unit, terrain, cell, player), how many, and an optional named condition with
    /// six arguments.
    /// </summary>
    public class SkillTargetModel
    {
        public SkillTargetModel()
        {
        }

        public SkillTargetModel(uint id, SkillTargetType type, SkillTargetSelectType select, SkillTargetSideType side, SkillTargetPlaceType place, bool isUnit, bool isTerrain, bool isCell, bool isPlayer, SkillTargetNumType num, string condition, int arg1, int arg2, int arg3, int arg4, int arg5, int arg6)
        {
            ID = id;
            Type = type;
            Select = select;
            Side = side;
            Place = place;
            IsUnit = isUnit;
            IsTerrain = isTerrain;
            IsCell = isCell;
            IsPlayer = isPlayer;
            Num = num;
            Condition = condition;
            Arg1 = arg1;
            Arg2 = arg2;
            Arg3 = arg3;
            Arg4 = arg4;
            Arg5 = arg5;
            Arg6 = arg6;
        }

        public uint ID { get; private set; }

        public SkillTargetType Type { get; private set; }

        public SkillTargetSelectType Select { get; private set; }

        public SkillTargetSideType Side { get; private set; }

        public SkillTargetPlaceType Place { get; private set; }

        public bool IsUnit { get; private set; }

        public bool IsTerrain { get; private set; }

        public bool IsCell { get; private set; }

        public bool IsPlayer { get; private set; }

        public SkillTargetNumType Num { get; private set; }

        /// <summary>
        /// Class name of a target condition under Model/Battle/Skill; null or empty means none.
        /// </summary>
        public string Condition { get; private set; }

        public int Arg1 { get; private set; }

        public int Arg2 { get; private set; }

        public int Arg3 { get; private set; }

        public int Arg4 { get; private set; }

        public int Arg5 { get; private set; }

        public int Arg6 { get; private set; }
    }
}
