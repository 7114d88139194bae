/*
 * Destroys every creature in the given target except one highest-power creature per side.
 * _PreExecute replaces _subSkillTargetInfo with a narrowed target from _GetDestroyTargetInfo.
 * _Execute then destroys that narrowed set and marks the logged targets Dead. For each side, the
 * survivor is picked from the tied highest-power cards with the battle's InternalRandom.
 */
namespace Mana.Model.Battle.Command
{
    using System.Collections.Generic;
    using System.Linq;

    using Mana.Model.Battle;
    using Mana.Model.Battle.BattleLog;
    using Mana.Model.Battle.BattleLog.Target;
    using Mana.Model.Battle.Command.Util;
    using Mana.Model.Battle.Skill;
    using Mana.Model.Battle.Skill.AdditionalSkillParameter;
    using Mana.Model.Card;

    /// <summary>
    /// 自分と相手それぞれでパワー最大のクリーチャー以外のクリーチャーを破壊するスキルコマンドクラス
    /// </summary>
    public class DestroyCreatureExceptEachHighestAtkSkillCommand : SubSkillLogicCommandBase
    {
        public DestroyCreatureExceptEachHighestAtkSkillCommand(CommandBuildInfo commandBuildInfo)
            : base(commandBuildInfo, true)
        {
        }

        /// <summary>実行前処理</summary>
        protected override void _PreExecute()
        {
            // The base pre-processing runs first, and only then is the target overwritten with the
            // narrowed one.
            base._PreExecute();
            _subSkillTargetInfo = _GetDestroyTargetInfo();
        }

        /// <summary>バトルログターゲットを追加</summary>
        protected override void _AddBattleLogTarget()
        {
            if (_battleLogData == null)
            {
                return;
            }

            BattleTargetInfoIterator battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);
            battleTargetInfoIterator.ForEachCreatureUserCard(_subSkillTargetInfo, userCard =>
            {
                OwnerType ownerType = _battleInfo.IsSelfUser(userCard.ControllerUserId)
                    ? OwnerType.Self : OwnerType.Opponent;

                BattleLogTargetBase battleLogTarget = new UnitTarget(ownerType, userCard);
                _battleLogData.AddBattleLogTarget(battleLogTarget);
                _battleLogTargetList.Add(battleLogTarget);
            });
        }

        /// <summary>コマンド実行</summary>
        protected override LogicCommandResultInfo _Execute()
        {
            _logicCommandAPI.DestroyCreature(_subSkillTargetInfo);

            // 対象がランダムの場合は次のcommandでランダムが2回目以降にも動いて、係数の値情報が変わってしまう事への対策として
            // 地形を排除
            _battleLogTargetList.RemoveAll(
                target => target is TerrainTarget);

            // 死亡
            _battleLogTargetList.ForEach(
                target => target.UpdateResult(ValueType.None, 0, ResultType.Dead));

            // The result reports the narrowed target under the fixed
            // SkillType.DestroyCreatureSkill and carries no child commands.
            return new LogicCommandResultInfo(
                new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(
                    _subSkillTargetInfo, SkillType.DestroyCreatureSkill, 0, 0, 0, false, false), null, 0, _battleLogData),
                false);
        }

        /// <summary>
        /// 破壊対象情報を取得する
        /// ※ 自分と相手のそれぞれで一番パワーが高いクリーチャー（パワーが同列はランダムで１体）を残し、それ以外を破壊。
        /// </summary>
        /// <returns>スキル効果の対象</returns>
        private BattleTargetInfo _GetDestroyTargetInfo()
        {
            List<TargetFieldArea> targetFieldAreaList = new List<TargetFieldArea>();
            // Both sides are computed from the same original target, the command user's side
            // first. Each call may draw from InternalRandom, so swapping the two calls changes
            // which survivors a given random sequence yields.
            TargetFieldArea playerDestroyTargetFieldArea = _GetDestroyTargetFieldArea(_commandSource.userId);
            TargetFieldArea needTargetFieldArea = _GetDestroyTargetFieldArea(_battleInfo.GetOpponentBattleUserOf(_commandSource.userId).UserId);

            // A side with nothing to destroy returns null and is left out, so the new target can
            // hold zero, one or two areas.
            if (playerDestroyTargetFieldArea != null)
            {
                targetFieldAreaList.Add(playerDestroyTargetFieldArea);
            }

            if (needTargetFieldArea != null)
            {
                targetFieldAreaList.Add(needTargetFieldArea);
            }

            // The acting user is carried over from the original target, and only the areas change.
            return new BattleTargetInfo(_subSkillTargetInfo.ActionUserId, targetFieldAreaList.ToArray());
        }

        /// <summary>
        /// 対象のFieldIndex情報をTargetFieldAreaで取得
        /// </summary>
        /// <param name="userId">対象のuserId</param>
        /// <returns>破壊対象indexの情報（対象がない場合はnull）</returns>
        private TargetFieldArea _GetDestroyTargetFieldArea(uint userId)
        {
            var battleTargetInfoIterator = new BattleTargetInfoIterator(_battleInfo);

            // 一体も存在しない場合は-1
            int highestAttack = -1;
            // The first pass finds the highest current power among this side's targeted creatures.
            // Starting at -1 means any creature, even one with power 0, replaces the start value.
            battleTargetInfoIterator.ForEachCreatureUserCard(_subSkillTargetInfo, userCard =>
            {
                if (userCard.ControllerUserId == userId && highestAttack < userCard.GetCurrentPower())
                {
                    highestAttack = (int)userCard.GetCurrentPower();
                }
            });

            // パワー最大値と同値を取得
            List<UserCard> highestAtkUserCardList = new List<UserCard>();
            // The second pass collects every creature tied at that power. Example: powers 5, 3 and
            // 5 give a list of the two power-5 cards.
            battleTargetInfoIterator.ForEachCreatureUserCard(_subSkillTargetInfo, userCard =>
            {
                if (userCard.ControllerUserId == userId && highestAttack == userCard.GetCurrentPower())
                {
                    highestAtkUserCardList.Add(userCard);
                }
            });

            // 存在しない場合はnull
            if (highestAtkUserCardList.Count == 0)
            {
                // This side has no creature in the target, so nothing is kept or destroyed.
                return null;
            }

            // 生存クリーチャー選出
            UserCard surviveUserCard = highestAtkUserCardList[_battleInfo.InternalRandom.Next(0, highestAtkUserCardList.Count)];

            // 破壊対象index情報取得
            var targetFieldIndexList = new List<uint>();

            // Keeps every targeted field index on this side except the survivor's. For example,
            // indexes {0, 1, 2} with the survivor at 1 give {0, 2}. Indexes come from the target
            // areas, not only from creature cards.
            _subSkillTargetInfo.TargetFieldAreas.Where(
                    targetFieldArea => targetFieldArea.TargetSideUserId == userId)
                .ToList()
                .ForEach(targetFieldArea =>
            {
                targetFieldArea.FieldIndexes.ToList().ForEach(
                    fieldIndex =>
                    {
                        if (fieldIndex != surviveUserCard.FieldIndex)
                        {
                            targetFieldIndexList.Add(fieldIndex);
                        }
                    });
            });

            if (targetFieldIndexList.Count == 0)
            {
                // Only the survivor was targeted on this side, so there is nothing to destroy.
                return null;
            }

            // One area is built per side, holding only the indexes to destroy.
            return new TargetFieldArea(targetFieldIndexList.ToArray(), userId);
        }
    }
}
