/*
 * Builds scenario animation models by joining an animation event row with the text row of the same
 * ID. The event row holds the start frame and the prefab, animation, command, voice and sound
 * values, and the text row supplies three event values. CreateById reads both rows from the given
 * context, CreateAll calls it once per master row, and CreateByAnimationId filters that full list.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using static Mana.Model.Config;

namespace Mana.Repository.MasterData
{
	public class ScenarioAnimationRepository : MasterDaoRepositoryBase<ScenarioAnimationMaster, ScenarioAnimationMasterEntry, ScenarioAnimationModel>
	{

		private IDefaultMasterContext _masterContext;

		public ScenarioAnimationRepository()
		{
		}

		public ScenarioAnimationRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}
		public static ScenarioAnimationRepository GetRepository()
		{
			// Binds to MasterContextMap.Default; the context field stays unset when the
			// parameterless constructor is used.
			return new ScenarioAnimationRepository(MasterContextMap.Default);
		}

		public override ScenarioAnimationModel CreateById(uint id)
		{
			// ID 0 gives null without any lookup.
			if (id == 0)
			{
				return null;
			}

			ScenarioAnimationMasterEntry daoEntry = this._masterContext.ScenarioAnimationMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "ScenarioAnimationのID:" + id + "がnullです");
			ScenarioAnimationTextMasterEntry textDaoEntry = this._masterContext.ScenarioAnimationTextMaster.GetEntry(id);
			ScenarioAnimationModel e = this._CreateByEntry(daoEntry, textDaoEntry);
			return e;
		}

		public override List<ScenarioAnimationModel> CreateAll()
		{
			IList<ScenarioAnimationMasterEntry> daoEntryList = this._masterContext.ScenarioAnimationMaster.GetAllEntries();

			List<ScenarioAnimationModel> entryList = new List<ScenarioAnimationModel>();

			for (int i = 0; i < daoEntryList.Count; i++)
			{
				entryList.Add(this.CreateById(daoEntryList[i].ID));
			}
			return entryList;
		}

		#region ModelCreate

		private ScenarioAnimationModel _CreateByEntry(ScenarioAnimationMasterEntry daoEntry, ScenarioAnimationTextMasterEntry textDaoEntry)
		{
			if (textDaoEntry == null)
			{
				textDaoEntry = new ScenarioAnimationTextMasterEntry();
				if (UnityEngine.Debug.isDebugBuild)
				{
					var properties = textDaoEntry.GetType().GetProperties();
					foreach (var property in properties)
					{
						if (property.Name == "ID") continue;
						if (property.Name == "IDAsString") continue;
						// Debug builds write a message naming the missing ID into every text
						// property except ID and IDAsString, so the three event values make the
						// gap visible.
						property.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
					}
				}
			}

			ScenarioAnimationModel e = new ScenarioAnimationModel(
				daoEntry.ID,
				daoEntry.AnimationId,
				daoEntry.GroupId,
				daoEntry.StartFrameNum,
				daoEntry.EventType,
				daoEntry.PrefabName,
				daoEntry.AnimationName,
				daoEntry.CommandType,
				daoEntry.VoiceFile,
				daoEntry.SoundFile,
				textDaoEntry.EventValue1,
				textDaoEntry.EventValue2,
				textDaoEntry.EventValue3);
			return e;
		}
		#endregion
		public List<ScenarioAnimationModel> CreateByAnimationId( uint animationId )
		{
			// Rebuilds every model on each call and keeps, in master order, those whose
			// AnimationId matches. An unknown animationId gives an empty list, not null.
			return CreateAll().Where((ScenarioAnimationModel instance) => {
				return instance.AnimationId == animationId;
			}).ToList();
		}
	}
}
