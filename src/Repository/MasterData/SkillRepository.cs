/*
 * Turns skill master rows into SkillModel objects, pairing each row with the text master row of
 * the same ID. CreateById fetches both rows through _masterContext and passes them to
 * _CreateByEntry. When the text row is missing, _CreateByEntry puts a placeholder in its place
 * before calling the model constructor. CreateAll sends every master ID back through CreateById,
 * so both paths share the same lookup, assertion and text fallback.
 */
using MIDEFEN;

using System.Collections.Generic;
using System.Reflection;
using static Mana.Model.Config;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Library;
using Mana.Model.Battle.Skill;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// マスタデータリポジトリ
    /// </summary>
    public class SkillRepository : MasterDaoRepositoryBase<SkillMaster, SkillMasterEntry, SkillModel>
    {
        /// <summary>
        /// Holds both the skill master and its text master. Only the one-argument constructor sets
        /// it, as GetRepository does with MasterContextMap.Default, and every lookup in this class
        /// reads through it.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public SkillRepository()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="masterContext">マスコンテキスト</param>
        public SkillRepository(IDefaultMasterContext masterContext)
        {
            _masterContext = masterContext;
        }

        /// <summary>
        /// リポジトリ取得
        /// </summary>
        public static SkillRepository GetRepository()
        {
            return new SkillRepository(MasterContextMap.Default);
        }

        /// <summary>
        /// ID指定のエンティティを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>エンティティ</returns>
        public override SkillModel CreateById(uint id)
        {
            // ID 0 means no skill and yields null before either master is read.
            if (id == 0)
            {
                return null;
            }

            // マスタのデータを取得
            SkillMasterEntry daoEntry = _masterContext.SkillMaster.GetEntry(id);

            // 存在チェック
            MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "SkillのID:" + id + "がnullです");

            // テキストマスタのデータを取得
            SkillTextMasterEntry textDaoEntry = _masterContext.SkillTextMaster.GetEntry(id);

            // エンティティを作成
            SkillModel model = _CreateByEntry(daoEntry, textDaoEntry);

            // Whether or not a text row was found, the model carries the master values for this
            // ID; only Description depends on the text row.
            return model;
        }

        /// <summary>
        /// 全件取得
        /// </summary>
        /// <returns>モデルリスト</returns>
        public override List<SkillModel> CreateAll()
        {
            var allEntry = _masterContext.SkillMaster.GetAllEntries();

            List<SkillModel> skillModelList = new List<SkillModel>();

            // The list gets one element per master entry, in master order. Each ID is looked up
            // again so its text row is joined, and an entry with ID 0 would add a null element.
            for (int i = 0;i < allEntry.Count;i++)
            {
                skillModelList.Add(CreateById(allEntry[i].ID));
            }

            return skillModelList;
        }
        /// <summary>
        /// マスタデータのエンティティから、モデルの生成
        /// </summary>
        /// <param name="daoEntry">マスタデータ</param>
        /// <param name="textDaoEntry">テキストマスタのデータ</param>
        /// <returns>モデル</returns>
        private SkillModel _CreateByEntry(SkillMasterEntry daoEntry, SkillTextMasterEntry textDaoEntry)
        {
            // A missing text row becomes a fresh empty entry, so the constructor call below can
            // read Description without a null check.
            if (textDaoEntry == null)
            {
                textDaoEntry = new SkillTextMasterEntry();
                // Only debug builds write a visible message into the placeholder; other builds
                // pass the empty entry's default values on to the model.
                if (UnityEngine.Debug.isDebugBuild)
                {
					PropertyInfo[] propertyList = textDaoEntry.GetType().GetProperties();
					foreach (var property in propertyList)
					{
						// ID and IDAsString keep their defaults; every other public property,
						// found by reflection, gets the message.
						if(property.Name == "ID")
						{
							continue;
						}

                        if(property.Name == "IDAsString")
                        {
                            continue;
                        }

						// The message names the master ID that has no text row; for example, ID
						// 1203 gives a string starting with ID:1203.
						property.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
					}
                }
            }

            // Arguments follow the constructor's order: ID, timing, condition and aura animation.
            // Then come three skill slots, each as type, three animation IDs, arguments A to F,
            // target type and continuous type, and finally the description.
            SkillModel builder = new SkillModel(
                daoEntry.ID, 
                daoEntry.TimingType, 
                daoEntry.TimingArgs, 
                daoEntry.ConditionType, 
                daoEntry.ConditionArgs, 
                daoEntry.AuraAnimationID,
                daoEntry.SkillType1, 
                daoEntry.SkillType1AnimationID, 
                daoEntry.SkillType1StatusAnimationID, 
                daoEntry.SkillType1PreActivatePassiveAbilityAnimationID, 
                daoEntry.SkillArg1A, 
                daoEntry.SkillArg1B,
                daoEntry.SkillArg1C, 
                daoEntry.SkillArg1D, 
                daoEntry.SkillArg1E, 
                daoEntry.SkillArg1F, 
                daoEntry.TargetType1, 
                daoEntry.ContinuousType1, 
                daoEntry.SkillType2, 
                daoEntry.SkillType2AnimationID, 
                daoEntry.SkillType2StatusAnimationID,
                daoEntry.SkillType2PreActivatePassiveAbilityAnimationID,
                daoEntry.SkillArg2A, 
                daoEntry.SkillArg2B,
                daoEntry.SkillArg2C, 
                daoEntry.SkillArg2D, 
                daoEntry.SkillArg2E, 
                daoEntry.SkillArg2F, 
                daoEntry.TargetType2, 
                daoEntry.ContinuousType2, 
                daoEntry.SkillType3, 
                daoEntry.SkillType3AnimationID, 
                daoEntry.SkillType3StatusAnimationID,
                daoEntry.SkillType3PreActivatePassiveAbilityAnimationID,
                daoEntry.SkillArg3A, 
                daoEntry.SkillArg3B,
                daoEntry.SkillArg3C, 
                daoEntry.SkillArg3D, 
                daoEntry.SkillArg3E, 
                daoEntry.SkillArg3F, 
                daoEntry.TargetType3, 
                daoEntry.ContinuousType3,
                textDaoEntry.Description);

            return builder;
        }

    }
}
