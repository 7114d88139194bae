/*
 * Reads key/value settings from a master table and interprets them as strings, unsigned integers
 * or flags. CreateById and CreateAll turn table entries into models. Value, UintValue and
 * BoolValue each rebuild the full model list through CreateAll and scan it for the key, so every
 * lookup costs a full pass. CreateMissionAchievementKeyDictionary reads a count setting and then
 * that many numbered pairs of settings to map mission IDs to platform achievement keys.
 */
using System; 
using System.Collections.Generic; 
using System.Linq;
using Mana.Repository;
using Mana.Model;
using Mana.Model.MasterData;
using Mana.Dao.MasterData; 

namespace Mana.Repository.MasterData
{
	public class VariousRepository : MasterDaoRepositoryBase<VariousMaster, VariousMasterEntry, VariousModel>
	{
		public VariousRepository() : base()
		{
		}
		#region MasterDaoRepositoryBase<VariousMaster, VariousMasterEntry, VariousModel>
		public override VariousModel CreateById(uint id)
		{
			// ID 0 is treated as no entry and yields null without reading the table.
			if (id == 0)
			{
				return null;
			}
			VariousMasterEntry daoEntry = GetEntry(id);
			if (daoEntry == null)
			{
				return null;
			}
			return _CreateByEntry(daoEntry);
		}

		public override List<VariousModel> CreateAll()
		{
			return GetAllEntries().
			Select(delegate (VariousMasterEntry entry){
				return _CreateByEntry(entry);
			}).ToList();
		}

		private VariousModel _CreateByEntry(VariousMasterEntry daoEntry)
		{
			VariousModel model = new VariousModel(daoEntry.ID, daoEntry.Key, daoEntry.Value);
			return model;
		}
		#endregion
		public string Value(string key)
		{
			var model = CreateAll().Find((item) => item.Key == key);
			// A missing key returns the key itself, not null, so callers detect absence by
			// comparing the result with the key they asked for.
			return model != null ? model.Value : key;
		}

		public virtual uint UintValue(string key)
		{
			var model = CreateAll().Find((item) => item.Key == key);
			if (model != null)
			{
				string strValue = model.Value;
				// A missing key or an empty value gives 0; a value that is not a decimal unsigned
				// number makes uint.Parse throw.
				if (!string.IsNullOrEmpty(strValue))
				{
					return uint.Parse(strValue);
				}
			}
			return 0;
		}

		public bool BoolValue(string key)
		{
			string value = Value(key);
			// Only the exact, case-sensitive string "NO" is false. A missing key comes back as the
			// key itself, which is not "NO", so missing settings read as true.
			if ("NO".Equals(value))
			{
				return false;
			}
			return true;
		}

		public bool IsPlatformActive()
		{
			// Because a missing setting reads as true, an undefined DENIED_PLATFORM_ACHIEVEMENT
			// makes this return false.
			return !BoolValue("DENIED_PLATFORM_ACHIEVEMENT");
		}

		public bool IsReviewInductionActive()
		{
			return !BoolValue("DENIED_REVIEW_INDUCTION");
		}

		public Dictionary<uint, string> CreateMissionAchievementKeyDictionary()
		{
			Dictionary<uint, string> dictionary = new Dictionary<uint, string>();
			var achievementCount = (int)UintValue("PLATFORM_ACHIEVEMENT_NUM");
			for (int i = 0; i < achievementCount; i++)
			{
				// Setting numbers are one-based: with a count of 2 the loop reads MISSION_ID1 and
				// MISSION_ID2.
				string missionKey = string.Format("PLATFORM_ACHIEVEMENT_MISSION_ID{0}", i + 1);
				uint missionId = UintValue(missionKey);
				MANA_ASSERT.IsTrue(missionId != 0, 0, "VariousMasterに" + missionKey + "が定義されていません");
				string platformAchievementKey = string.Empty;
				platformAchievementKey = string.Format("PLATFORM_ACHIEVEMENT_ANDROID_KEY{0}", i + 1);
				string getPlatformAchievementKey = Value(platformAchievementKey);

				// Value echoes the key back when it is absent, so equality means the key is not
				// defined.
				if (platformAchievementKey.Equals(getPlatformAchievementKey))
				{
					MANA_ASSERT.Fail(0, "VariousMasterに" + platformAchievementKey + "が定義されていません");
				}
				// Dictionary.Add throws if two numbered settings give the same mission ID.
				dictionary.Add(missionId, getPlatformAchievementKey);
			}
			return dictionary;
		}

	}
}
