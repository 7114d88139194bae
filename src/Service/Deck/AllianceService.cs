/*
 * Lists alliance master data through an AllianceRepository bound to the default master context,
 * filtering out fixed alliance ids.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Service.Deck
{
    public class AllianceService
    {
        private AllianceRepository _allianceRepository;

        //タイタンズは存在しない陣営なのでユーザーが利用することはない
        private static readonly uint _TITANS_ID = 6;

        //ニュートラルは存在しない陣営なのでユーザーが利用することはない
        private static readonly uint _NEUTRAL_ID = 7;

        public AllianceService()
        {
            _allianceRepository = new AllianceRepository(MasterContextMap.Default);
        }

        public List<AllianceModel> CreateUsableAll()
        {
            return _allianceRepository
                .CreateAll()
                .Where(a => a.ID != _TITANS_ID)
                .Where(a => a.ID != _NEUTRAL_ID)
                .ToList();
        }

        /// <summary>
        /// Drops only id 6, so id 7 stays selectable here, while CreateUsableAll removes both 6 and
        /// 7.
        /// </summary>
        public List<AllianceModel> CreateSelectableAll()
        {
            return _allianceRepository
                .CreateAll()
                .Where(a => a.ID != _TITANS_ID)
                .ToList();
        }

        public AllianceModel CreateById(uint allianceId)
        {
            return _allianceRepository.CreateById(allianceId);
        }
    }
}
