/*
 * Holds the per-target values a skill applies, split into guardian entries keyed by user id and
 * unit entries keyed by user id and field index. The first constructor expands a BattleTargetInfo
 * and gives every target the same values; the second takes prebuilt lists. Lookups build
 * dictionary caches lazily on first use and never rebuild them, so lists changed after a lookup
 * are not reflected.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.TargetNum;

namespace Mana.Model.Battle
{
    public class TargetValueSet
    {
        private Dictionary<uint, TargetValue> _guardianTargetValueMapCache;

        private Dictionary<uint, Dictionary<uint, TargetValue>> _unitTargetValueMapCache;

        public SkillType SkillType { protected set; get; }

        public uint ActionUserId { protected set; get; }

        public List<TargetValue> GuardianTargetValueList { protected set; get; }

        public List<TargetValue> UnitTargetValueList { protected set; get; }

        public TargetValueSet(BattleTargetInfo battleTargetInfo, SkillType _skillType=SkillType.Undef,
            int value1 = 0, int value2 = 0, int value3 = 0, bool bool1 = false, bool bool2 = false
        )
        {
            var _guardianTargetValueList = new List<TargetValue>();
            var _unitTargetValueList = new List<TargetValue>();

            // Guardian entries get field index 0, and unit entries get one entry per listed index.
            // Example: two target users and one area with indexes 1 and 4 give two guardian
            // entries and two unit entries.
            battleTargetInfo.TargetUserIds.ToList().ForEach(userId =>
            {
                _guardianTargetValueList.Add(new TargetValue(userId, value1, value2, value3, bool1, bool2, 0));
            });

            battleTargetInfo.TargetFieldAreas.ToList().ForEach(targetFieldArea =>
            {
                var userId = targetFieldArea.TargetSideUserId;
                targetFieldArea.FieldIndexes.ToList().ForEach(fieldIndex =>
                {
                    _unitTargetValueList.Add(new TargetValue(userId, value1, value2, value3, bool1, bool2, fieldIndex));
                });
            });

            this._Init(battleTargetInfo, _skillType, _guardianTargetValueList, _unitTargetValueList);
        }

        public TargetValueSet(BattleTargetInfo battleTargetInfo, SkillType _skillType, List<TargetValue> _guardianTargetValueList, List<TargetValue> _unitTargetValueList)
        {
            this._Init(battleTargetInfo, _skillType, _guardianTargetValueList, _unitTargetValueList);
        }
        protected void _Init(BattleTargetInfo battleTargetInfo, SkillType skillType, List<TargetValue> guardianTargetValueList, List<TargetValue> unitTargetValueList)
        {
            ActionUserId = battleTargetInfo.ActionUserId;
            SkillType = skillType;
            GuardianTargetValueList = new List<TargetValue>();
            // A null list becomes empty, so later lookups never see null.
            if (guardianTargetValueList != null)
            {
                GuardianTargetValueList = guardianTargetValueList;
            }

            UnitTargetValueList = new List<TargetValue>();
            if (unitTargetValueList != null)
            {
                UnitTargetValueList = unitTargetValueList;
            }
        }

        public TargetValue GetGuardianTargetValue(uint userId)
        {
            if (_guardianTargetValueMapCache == null)
            {
                // ToDictionary throws ArgumentException if two entries share a user id, and the
                // indexer throws KeyNotFoundException for an unknown id.
                _guardianTargetValueMapCache = GuardianTargetValueList.ToDictionary(targetValue => targetValue.userId);
            }

            return _guardianTargetValueMapCache[userId];
        }

        public TargetValue GetUnitTargetValue(uint userId, uint fieldIndex)
        {
            if (_unitTargetValueMapCache == null)
            {
                _unitTargetValueMapCache = new Dictionary<uint, Dictionary<uint, TargetValue>>();
            }

            if (!_unitTargetValueMapCache.ContainsKey(userId))
            {
                // Each user's sub-map is built on the first request for that user, and duplicate
                // field indexes for one user throw. An unknown user yields an empty map, so the
                // index lookup below throws KeyNotFoundException.
                _unitTargetValueMapCache[userId] = UnitTargetValueList.Where(targetValue => targetValue.userId == userId).ToDictionary(targetValue => targetValue.fieldIndex);
            }

            return _unitTargetValueMapCache[userId][fieldIndex];
        }
    }
}
