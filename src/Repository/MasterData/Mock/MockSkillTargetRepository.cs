/*
 * Builds SkillTargetModel objects from cached master entries and serves lookups by SkillTargetType
 * from a lazily filled list. GetByType and AddForTest both fill that list with CreateAll on first
 * use while it is empty. AddForTest then appends extra models after the fixture ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;
using Mana.Model.Battle.Skill;

namespace Mana.Repository.MasterData.Mock
{
    public class MockSkillTargetRepository : MockMasterDaoRepositoryBase<SkillTargetMaster, SkillTargetMasterEntry, SkillTargetModel>, ISkillTargetRepository
    {
        /// <summary>
        /// Starts empty. The first GetByType or AddForTest call loads every model into it via
        /// CreateAll; if CreateAll returns nothing, the load is retried on each call.
        /// </summary>
        private List<SkillTargetModel> _skillTargetModelList = new List<SkillTargetModel>();

        /// <summary>
        /// Returns null for id 0 and when the cache yields null.
        /// </summary>
        public override SkillTargetModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            SkillTargetMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new SkillTargetModel(entry.ID, entry.Type, entry.Select, entry.Side, entry.Place, (bool)entry.IsUnit, (bool)entry.IsTerrain, (bool)entry.IsCell, (bool)entry.IsPlayer, entry.Num, (string)entry.Condition, (int)entry.Arg1, (int)entry.Arg2, (int)entry.Arg3, (int)entry.Arg4, (int)entry.Arg5, (int)entry.Arg6);
            return model;
        }

        public override List<SkillTargetModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }

        /// <summary>
        /// FirstOrDefault returns the earliest model with a matching Type, or null if none matches.
        /// Fixture models come first, so a model added later with an already present Type is never
        /// returned here.
        /// </summary>
        public SkillTargetModel GetByType(SkillTargetType type)
        {
            if (_skillTargetModelList.Count == 0)
            {
                _skillTargetModelList = CreateAll();
            }
            return _skillTargetModelList.FirstOrDefault((e) => e.Type == type);
        }

        /// <summary>
        /// Loads the fixtures before appending. Otherwise the added model would make the count 1,
        /// and the fixture models would never be loaded into the list.
        /// </summary>
        public void AddForTest(SkillTargetModel model)
        {
            if (_skillTargetModelList.Count == 0)
            {
                _skillTargetModelList = CreateAll();
            }
            _skillTargetModelList.Add(model);
        }
    }
}
