/*
 * Builds guardian models by joining each row of the guardian master table with the row of the same
 * id in the guardian text table, both read through the injected master context. CreateById is the
 * single path: CreateAll, CreateByAllianceId and GetAllianceIdByGuardianId call it for each id,
 * and it hands both rows to _CreateByEntry. A missing text row is replaced by an empty entry so
 * the model is still built, and debug builds fill that entry with a message naming the guardian's
 * id.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// ガーディアンのマスタリポジトリ
    /// </summary>
    public class GuardianRepository : MasterDaoRepositoryBase<GuardianMaster, GuardianMasterEntry, GuardianModel>
    {
        /// <summary>
        /// Source of both the guardian table and its text table. Every lookup in this class goes
        /// through it, never through the base class's own entries.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public GuardianRepository(IDefaultMasterContext masterContext)
        {
            this._masterContext = masterContext;
        }

        /// <summary>
        /// Factory bound to MasterContextMap.Default. Each call makes a new repository.
        /// </summary>
        public static GuardianRepository GetRepository()
        {
            return new GuardianRepository(MasterContextMap.Default);
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override GuardianModel CreateById(uint id)
        {
            // Id 0 means no guardian: it returns null with no lookup, and
            // GetAllianceIdByGuardianId relies on that to return 0.
            if (id == 0) return null;

            var entry = this._masterContext.GuardianMaster.GetEntry(id);
            // The assertion carries the missing id in its message so the failing row can be found.
            MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "GuardianのID:" + id + "がnullです");

            // A missing text row is tolerated and filled in _CreateByEntry.
            var textEntry = this._masterContext.GuardianTextMaster.GetEntry(id);

            return this._CreateByEntry(entry, textEntry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<GuardianModel> CreateAll()
        {
            var entries = this._masterContext.GuardianMaster.GetAllEntries();
            var models = new List<GuardianModel>();

            for (var i = 0; i < entries.Count; i++)
            {
                // Each row goes back through CreateById, so its main entry is fetched a second
                // time and its text row is looked up. A row whose ID is 0 adds null to the list.
                models.Add(this.CreateById(entries[i].ID));
            }

            return models;
        }

        /// <summary>
        /// 指定アライアンスのガーディアンを全て取得する (master table order; callers sort)
        /// </summary>
        public List<GuardianModel> CreateByAllianceId(uint allianceId)
        {
            // AllianceId is cast to uint before it is compared. The list is in master table order,
            // and an alliance with no guardians gives an empty list.
            return this._masterContext.GuardianMaster.GetAllEntries()
                .Where(entry => (uint)entry.AllianceId == allianceId)
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
        }

        /// <summary>
        /// ガーディアンIDから所属アライアンスIDを取得する; 0 when the guardian id is 0
        /// </summary>
        public uint GetAllianceIdByGuardianId(uint guardianId)
        {
            // Any nonzero id builds a full model, text row included, just to read its alliance.
            var model = this.CreateById(guardianId);
            return model == null ? 0 : model.AllianceId;
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private GuardianModel _CreateByEntry(GuardianMasterEntry daoEntry, GuardianTextMasterEntry textDaoEntry)
        {
            // テキストのEntryが見つからない場合は IDを表示させる
            if (textDaoEntry == null)
            {
                // An empty entry stands in for the missing row so the constructor call below can
                // read every text property without a null check. In a release build those
                // properties keep whatever the empty entry starts with.
                textDaoEntry = new GuardianTextMasterEntry();

                // Debug.isDebugBuild is Unity's development build flag, so only such builds get
                // the reflection fill below.
                if (Debug.isDebugBuild)
                {
                    foreach (var p in textDaoEntry.GetType().GetProperties())
                    {
                        // ID and IDAsString are left untouched, so the message goes only into the
                        // other properties.
                        if (p.Name == "ID") continue;
                        if (p.Name == "IDAsString") continue;

                        // The same message goes into each remaining public property. For guardian
                        // 101, every name, description and chat text shows ID:101 with the
                        // missing-row notice.
                        p.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }

            // Voice names (main table) and messages (text table) both run win, lose, six chats,
            // then six auto chats.
            return new GuardianModel(
                daoEntry.ID,
                (uint)daoEntry.AllianceId,
                (uint)daoEntry.CharacterId,
                daoEntry.DisplayOrder,
                (bool)daoEntry.IsPlayerAvailable,
                (uint)daoEntry.SkillId,
                daoEntry.WinMessageVoiceName,
                daoEntry.LoseMessageVoiceName,
                daoEntry.Chat1MessageVoiceName,
                daoEntry.Chat2MessageVoiceName,
                daoEntry.Chat3MessageVoiceName,
                daoEntry.Chat4MessageVoiceName,
                daoEntry.Chat5MessageVoiceName,
                daoEntry.Chat6MessageVoiceName,
                daoEntry.AutoChat1MessageVoiceName,
                daoEntry.AutoChat2MessageVoiceName,
                daoEntry.AutoChat3MessageVoiceName,
                daoEntry.AutoChat4MessageVoiceName,
                daoEntry.AutoChat5MessageVoiceName,
                daoEntry.AutoChat6MessageVoiceName,
                textDaoEntry.Name,
                textDaoEntry.RubyName,
                textDaoEntry.SubName,
                textDaoEntry.GuardianPowerName,
                textDaoEntry.Description,
                textDaoEntry.UnlockedConditionDescription,
                textDaoEntry.WinMessage,
                textDaoEntry.LoseMessage,
                textDaoEntry.Chat1Message,
                textDaoEntry.Chat2Message,
                textDaoEntry.Chat3Message,
                textDaoEntry.Chat4Message,
                textDaoEntry.Chat5Message,
                textDaoEntry.Chat6Message,
                textDaoEntry.AutoChat1Message,
                textDaoEntry.AutoChat2Message,
                textDaoEntry.AutoChat3Message,
                textDaoEntry.AutoChat4Message,
                textDaoEntry.AutoChat5Message,
                textDaoEntry.AutoChat6Message,
                textDaoEntry.AwakeningAbilityDescription);
        }
    }
}
