/*
 * Builds GachaAnimationLotModel objects from the gacha animation lot master alone. Entries come
 * through GetEntry and GetAllEntries on the MasterDaoRepositoryBase base class, and no text master
 * is joined. Each model copies the animation ID, the rankup value and the five rarity fields of
 * one entry.
 */
using MIDEFEN.Repository;
using UniRx;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;


namespace Mana.Repository.MasterData
{
    public class GachaAnimationLotRepository : MasterDaoRepositoryBase<GachaAnimationLotMaster, GachaAnimationLotMasterEntry, GachaAnimationLotModel>
    {
        public GachaAnimationLotRepository()
        {
        }

        public override GachaAnimationLotModel CreateById( uint id )
        {
            if(id == 0)
            {
                return null;
            }

            GachaAnimationLotMasterEntry daoEntry = GetEntry(id);
            // An unknown ID gives null instead of an assertion.
            if(daoEntry == null)
            {
                return null;
            }
            GachaAnimationLotModel model = _CreateByEntry(daoEntry);
            return model;
        }

        public override List<GachaAnimationLotModel> CreateAll()
        {
            // Maps every entry directly, skipping CreateById and its ID 0 check.
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        private GachaAnimationLotModel _CreateByEntry(GachaAnimationLotMasterEntry daoEntry)
        {
            // The entry's fields pass through unchanged: animation ID, rankup, then Rarity1
            // through Rarity5 in order.
            GachaAnimationLotModel model = new GachaAnimationLotModel(
                        daoEntry.ID,
                        daoEntry.AnimationId,
                        daoEntry.Rankup,
                        daoEntry.Rarity1,
                        daoEntry.Rarity2,
                        daoEntry.Rarity3,
                        daoEntry.Rarity4,
                        daoEntry.Rarity5
            );
            return model;
        }
    }
}
