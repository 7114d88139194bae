/*
 * Master data row for an arena reward: a win count, a weight and six reward slots, each with a
 * type, item ID and amount. The numbers sit in readonly guard wrappers, written through Value and
 * read by implicit conversion, while the slot types are plain auto-properties. RewardArgList
 * combines the slots into a list that drops unused slots and caches it on first access.
 */
using Mana.Model.Reward;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.MasterData
{
    public class ArenaRewardModel
    {
        /// <summary>
        /// Cache for RewardArgList, null until the first read. Every setter is private and only the
        /// constructor calls them, so the cached list always matches the slot values.
        /// </summary>
        private List<RewardArg> _rewardArgList;
        /// <summary>
        /// One wrapper per numeric value. The references are readonly, so only the contained values
        /// change, and only through the private setters.
        /// </summary>
        private readonly GuardProperty.GuardInt _WinCount = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _Weight = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardUint _RewardId1 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _RewardNum1 = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _RewardId2 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _RewardNum2 = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _RewardId3 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _RewardNum3 = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _RewardId4 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _RewardNum4 = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _RewardId5 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _RewardNum5 = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _RewardId6 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _RewardNum6 = new GuardProperty.GuardInt();

        /// <summary>
        /// Leaves each slot type at RewardType's default and each number at whatever a new wrapper
        /// holds.
        /// </summary>
        public ArenaRewardModel()
        { }

        /// <summary>
        /// Arguments come in slot order: slot n's type, ID and amount go to RewardTypeN, RewardIdN
        /// and RewardNumN. A slot typed None stays on the object but is left out of RewardArgList.
        /// </summary>
        public ArenaRewardModel(uint id, int winCount, uint weight,
            RewardType rewardType1, uint rewardId1, int rewardNum1,
            RewardType rewardType2, uint rewardId2, int rewardNum2,
            RewardType rewardType3, uint rewardId3, int rewardNum3,
            RewardType rewardType4, uint rewardId4, int rewardNum4,
            RewardType rewardType5, uint rewardId5, int rewardNum5,
            RewardType rewardType6, uint rewardId6, int rewardNum6)
        {
            ID = id;
            WinCount = winCount;
            Weight = weight;

            RewardType1 = rewardType1;
            RewardId1 = rewardId1;
            RewardNum1 = rewardNum1;
            RewardType2 = rewardType2;
            RewardId2 = rewardId2;
            RewardNum2 = rewardNum2;
            RewardType3 = rewardType3;
            RewardId3 = rewardId3;
            RewardNum3 = rewardNum3;
            RewardType4 = rewardType4;
            RewardId4 = rewardId4;
            RewardNum4 = rewardNum4;
            RewardType5 = rewardType5;
            RewardId5 = rewardId5;
            RewardNum5 = rewardNum5;
            RewardType6 = rewardType6;
            RewardId6 = rewardId6;
            RewardNum6 = rewardNum6;
        }

        /// <summary> ID </summary>
        public uint ID { get; private set; }

        /// <summary> 勝利数 </summary>
        public int WinCount
        {
            get { return _WinCount; }
            private set { _WinCount.Value = value; }
        }

        /// <summary> 重み </summary>
        public uint Weight
        {
            get { return _Weight; }
            private set { _Weight.Value = value; }
        }

        /// <summary> 報酬1 タイプ </summary>
        public RewardType RewardType1 { get; private set; }

        /// <summary> 報酬1 アイテムID </summary>
        public uint RewardId1
        {
            get { return _RewardId1; }
            private set { _RewardId1.Value = value; }
        }

        /// <summary> 報酬1 アイテム数 </summary>
        public int RewardNum1
        {
            get { return _RewardNum1; }
            private set { _RewardNum1.Value = value; }
        }

        /// <summary> 報酬2 タイプ </summary>
        public RewardType RewardType2 { get; private set; }

        /// <summary> 報酬2 アイテムID </summary>
        public uint RewardId2
        {
            get { return _RewardId2; }
            private set { _RewardId2.Value = value; }
        }

        /// <summary> 報酬2 アイテム数 </summary>
        public int RewardNum2
        {
            get { return _RewardNum2; }
            private set { _RewardNum2.Value = value; }
        }

        /// <summary> 報酬3 タイプ </summary>
        public RewardType RewardType3 { get; private set; }

        /// <summary> 報酬3 アイテムID </summary>
        public uint RewardId3
        {
            get { return _RewardId3; }
            private set { _RewardId3.Value = value; }
        }

        /// <summary> 報酬3 アイテム数 </summary>
        public int RewardNum3
        {
            get { return _RewardNum3; }
            private set { _RewardNum3.Value = value; }
        }

        /// <summary> 報酬4 タイプ </summary>
        public RewardType RewardType4 { get; private set; }

        /// <summary> 報酬4 アイテムID </summary>
        public uint RewardId4
        {
            get { return _RewardId4; }
            private set { _RewardId4.Value = value; }
        }

        /// <summary> 報酬4 アイテム数 </summary>
        public int RewardNum4
        {
            get { return _RewardNum4; }
            private set { _RewardNum4.Value = value; }
        }

        /// <summary> 報酬5 タイプ </summary>
        public RewardType RewardType5 { get; private set; }

        /// <summary> 報酬5 アイテムID </summary>
        public uint RewardId5
        {
            get { return _RewardId5; }
            private set { _RewardId5.Value = value; }
        }

        /// <summary> 報酬5 アイテム数 </summary>
        public int RewardNum5
        {
            get { return _RewardNum5; }
            private set { _RewardNum5.Value = value; }
        }

        /// <summary> 報酬6 タイプ </summary>
        public RewardType RewardType6 { get; private set; }

        /// <summary> 報酬6 アイテムID </summary>
        public uint RewardId6
        {
            get { return _RewardId6; }
            private set { _RewardId6.Value = value; }
        }

        /// <summary> 報酬6 アイテム数 </summary>
        public int RewardNum6
        {
            get { return _RewardNum6; }
            private set { _RewardNum6.Value = value; }
        }

        /// <summary>
        /// 報酬アイテムの計算済リストを取得
        /// </summary>
        public List<RewardArg> RewardArgList
        {
            get
            {
                // Built once: all six slots are wrapped in order and those typed None are dropped.
                // With slots 1, 2 and 4 set and the rest None, the list holds three entries in the
                // order 1, 2, 4. Only the type decides, so a slot with ID or amount zero stays in
                // the list.
                if (_rewardArgList == null)
                {
                    _rewardArgList = new List<RewardArg>()
                    {
                        new RewardArg(RewardType1, RewardId1, RewardNum1),
                        new RewardArg(RewardType2, RewardId2, RewardNum2),
                        new RewardArg(RewardType3, RewardId3, RewardNum3),
                        new RewardArg(RewardType4, RewardId4, RewardNum4),
                        new RewardArg(RewardType5, RewardId5, RewardNum5),
                        new RewardArg(RewardType6, RewardId6, RewardNum6),
                    }.Where(rewardArg => rewardArg.type != RewardType.None).ToList();
                }
                // Every call returns the same list instance, so a caller that adds or removes
                // entries changes what later callers see.
                return _rewardArgList;
            }
        }
    }
}
