/*
 * Builds battle-ready Guardian objects by joining guardian master data, the player's unlock
 * records and the skill keyword table. It also writes unlock records and animation-watched flags
 * for the player. Master data comes from repositories bound to MasterContextMap.Default, while
 * unlock records come from UserUsableGuardianRepository. A guardian without an unlock record is
 * built with a null user model. The write methods only persist through the IStorableDaoTransaction
 * the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;

namespace Mana.Service.Deck
{
    /// <summary>
    /// ガーディアンにまつわるビジネスロジッククラス
    /// </summary>
    public class GuardianService
    {
        /// <summary>
        /// ガーディアンリポジトリ
        /// </summary>
        private GuardianRepository _guardianRepository;

        /// <summary>
        /// ユーザー利用可能ガーディアンリポジトリ
        /// </summary>
        private UserUsableGuardianRepository _userUsableGuardianRepository;

        /// <summary>
        /// スキルキーワードリポジトリ
        /// </summary>
        private SkillKeywordRepository _skillKeywordRepository;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GuardianService()
        {
            // Guardian and skill keyword data are read from the default master context; the unlock
            // repository is created without one.
            _guardianRepository = new GuardianRepository(MasterContextMap.Default);
            _userUsableGuardianRepository = new UserUsableGuardianRepository();
            _skillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
        }

        /// <summary>
        /// 指定アライアンスのガーディアンをまとめて作成する
        /// </summary>
        /// <param name="allianceId"></param>
        /// <returns></returns>
        public List<Guardian> CreateByAllianceId(uint allianceId)
        {
            var guardianModelList = _guardianRepository.CreateByAllianceId(allianceId);
            // Indexes every unlock record by guardian ID; ToDictionary throws if two records share
            // a GuardianId.
            var guardianIdToUserUsableGuardianModelMap = _userUsableGuardianRepository.CreateAll().ToDictionary(model => model.GuardianId, model => model);

            return guardianModelList
                .Select(guardianModel =>
                {
                    uint guardianId = guardianModel.ID;
                    // A guardian the player has not unlocked has no entry and gets a null user
                    // model.
                    var userUsableGuardianModel = guardianIdToUserUsableGuardianModelMap.ContainsKey(guardianId) ? guardianIdToUserUsableGuardianModelMap[guardianId] : null;
                    // The skill keyword table is reloaded and re-indexed for each guardian;
                    // keywords with a duplicate Key make ToDictionary throw.
                    var battleSkill = new BattleSkill(guardianModel.SkillId, _skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e));

                    return new Guardian(guardianModel, battleSkill, userUsableGuardianModel);
                })
                .ToList();
        }

        /// <summary>
        /// ガーディアンをIDで指定して作成する
        /// </summary>
        /// <param name="guardianId"></param>
        /// <returns></returns>
        public Guardian CreateById(uint guardianId)
        {
            var guardianModel = _guardianRepository.CreateById(guardianId);
            // FirstOrDefault yields null when the guardian is not unlocked, and takes the first
            // record if several share the ID.
            var userUsableGuardianModel = _userUsableGuardianRepository.CreateAll().FirstOrDefault(model => model.GuardianId == guardianId);
            // guardianModel is used without a null check, so the ID must exist in master data.
            var battleSkill = new BattleSkill(guardianModel.SkillId, _skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e));

            return new Guardian(guardianModel, battleSkill, userUsableGuardianModel);
        }

        /// <summary>
        /// 指定したガーディアンをユーザー利用可能にする
        /// </summary>
        /// <param name="guardianId">ガーディアンID</param>
        /// <param name="tx">トランザクション</param>
        public void UnlockGuardian(uint guardianId, IStorableDaoTransaction tx)
        {
            var model = _guardianRepository.CreateById(guardianId);
            // Unlocking an ID absent from master data is rejected here, before any record is
            // written.
            MANA_ASSERT.IsNotNull(model, "解放対象のガーディアンが存在しません。対象のガーディアンID:" + guardianId);

            var userUsableGuardianModel = _userUsableGuardianRepository.CreateByGuardianId(guardianId);
            // An existing record means the guardian is already unlocked, so the call does nothing
            // and repeated unlocks never add a second record.
            if (userUsableGuardianModel != null)
            {
                return;
            }

            var userModel = new UserUsableGuardianModel(0, guardianId, false);
            // The new record is stored under the caller's transaction.
            _userUsableGuardianRepository.Store(userModel, tx);
        }

        /// <summary>
        /// ガーディアンの所属しているアライアンスIDをガーディアンIDから取得する
        /// </summary>
        /// <param name="guardianId">ガーディアンID</param>
        /// <returns>アライアンスID</returns>
        public uint GetAllianceIdByGuardianId(uint guardianId)
        {
            return _guardianRepository.GetAllianceIdByGuardianId(guardianId);
        }

        /// <summary>
        /// 指定したガーディアンの解放アニメーションを視聴済みにする
        /// </summary>
        /// <param name="guardianIdList">ガーディアンIDリスト</param>
        /// <param name="tx">トランザクション</param>
        public void ToBeWatchedUnlockedAnimation(List<uint> guardianIdList, IStorableDaoTransaction tx)
        {
            // Only existing unlock records are touched: IDs in guardianIdList that were never
            // unlocked are skipped silently, and listing an ID twice does not store its record
            // twice because the filter runs over records, not IDs.
            _userUsableGuardianRepository.CreateAll()
                .Where(model => guardianIdList.Contains(model.GuardianId))
                .ToList().ForEach(model =>
                {
                    model.SetIsWatchedUnlockedAnimation(true);
                    // Each matched record is stored separately within the same transaction.
                    _userUsableGuardianRepository.Store(model, tx);
                });
        }
    }
}
