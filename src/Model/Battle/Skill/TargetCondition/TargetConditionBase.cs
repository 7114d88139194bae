using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Narrows (or replaces) the field indexes that a skill target picked. Built by name from
    /// master data through SkillTargetFactory.BuildTargetCondition, which then sets the arguments.
    /// </summary>
    public abstract class TargetConditionBase
    {
        protected int[] _argList = new int[6];

        public void SetArg(int arg1, int arg2, int arg3, int arg4, int arg5, int arg6)
        {
            _argList = new int[] { arg1, arg2, arg3, arg4, arg5, arg6 };
        }

        /// <summary>The ids the arguments name (0 is an empty slot).</summary>
        protected List<int> _Ids()
        {
            return _argList.Where(arg => arg != 0).ToList();
        }

        public abstract List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex);
    }
}
