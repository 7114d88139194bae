/*
 * Builds TutorialBattleAnimationModel objects. Each one merges a master entry's trigger,
 * background, limit-mode and voice data and its three view slots of action, position and image
 * with the three main and sub texts from the text master entry of the same ID. Single lookups and
 * the full list go through the injected master context, and CreateByAnimationId gathers the
 * entries that share an AnimationId.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Repository.MasterData
{
	public class TutorialBattleAnimationRepository : MasterDaoRepositoryBase<TutorialBattleAnimationMaster, TutorialBattleAnimationMasterEntry, TutorialBattleAnimationModel>
	{
		private IDefaultMasterContext _masterContext;

		public TutorialBattleAnimationRepository()
		{
		}

		public TutorialBattleAnimationRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		public static TutorialBattleAnimationRepository GetRepository()
		{
			return new TutorialBattleAnimationRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// ID 0 returns null. A missing master entry goes to MANA_ASSERT, and a missing text entry
		/// continues as null into _CreateByEntry.
		/// </summary>
		public override TutorialBattleAnimationModel CreateById(uint id)
		{
			if (id == 0u)
			{
				return null;
			}
			TutorialBattleAnimationMasterEntry entry = _masterContext.TutorialBattleAnimationMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, ErrorCode.IS_NULL, "TutorialBattleAnimationのID:" + id.ToString() + "がnullです", new object[0]);
			TutorialBattleAnimationTextMasterEntry entry2 = _masterContext.TutorialBattleAnimationTextMaster.GetEntry(id);
			return _CreateByEntry(entry, entry2);
		}

		public override List<TutorialBattleAnimationModel> CreateAll()
		{
			IList<TutorialBattleAnimationMasterEntry> allEntries = _masterContext.TutorialBattleAnimationMaster.GetAllEntries();
			List<TutorialBattleAnimationModel> list = new List<TutorialBattleAnimationModel>();
			for (int i = 0; i < allEntries.Count; i++)
			{
				list.Add(CreateById(allEntries[i].ID));
			}
			return list;
		}

		private TutorialBattleAnimationModel _CreateByEntry(TutorialBattleAnimationMasterEntry daoEntry, TutorialBattleAnimationTextMasterEntry textDaoEntry)
		{
			// When the text entry is missing, an empty one is used. In debug builds every property
			// except ID and IDAsString gets a message naming the ID, so all six view texts show
			// the gap.
			if (textDaoEntry == null)
			{
				textDaoEntry = new TutorialBattleAnimationTextMasterEntry();
				if (Debug.isDebugBuild)
				{
					global::System.Reflection.PropertyInfo[] properties = textDaoEntry.GetType().GetProperties();
					foreach (global::System.Reflection.PropertyInfo propertyInfo in properties)
					{
						if (!(propertyInfo.Name == "ID") && !(propertyInfo.Name == "IDAsString"))
						{
							propertyInfo.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
						}
					}
				}
			}
			// Slot numbers line up: ViewActionType1, ViewPositionText1 and ViewImageId1 pair with
			// ViewMainText1 and ViewSubText1, and slots 2 and 3 follow the same pattern. The
			// argument order must therefore match the model's constructor.
			return new TutorialBattleAnimationModel(daoEntry.ID, daoEntry.AnimationId, daoEntry.GroupId, daoEntry.BattleTrigger, daoEntry.TriggerTurnNum, daoEntry.TriggerParamId, daoEntry.BackgroundType, daoEntry.LimitModeType, daoEntry.LimitModeDetailText, daoEntry.VoiceName, daoEntry.ViewActionType1, daoEntry.ViewPositionText1, daoEntry.ViewImageId1, daoEntry.ViewActionType2, daoEntry.ViewPositionText2, daoEntry.ViewImageId2, daoEntry.ViewActionType3, daoEntry.ViewPositionText3, daoEntry.ViewImageId3, textDaoEntry.ViewMainText1, textDaoEntry.ViewSubText1, textDaoEntry.ViewMainText2, textDaoEntry.ViewSubText2, textDaoEntry.ViewMainText3, textDaoEntry.ViewSubText3);
		}
		public List<TutorialBattleAnimationModel> CreateByAnimationId(uint animationId)
		{
			// Returns every entry sharing animationId, in the order GetAllMatchedEntry yields
			// them, each rebuilt through CreateById.
			IList<TutorialBattleAnimationMasterEntry> allMatchedEntry = GetAllMatchedEntry((TutorialBattleAnimationMasterEntry instance) => instance.AnimationId == animationId);
			return allMatchedEntry.Select((TutorialBattleAnimationMasterEntry entry) => CreateById(entry.ID)).ToList();
		}
	}
}
