/*
 * Player data collection of UserTimeLimitedSaleGachaDataEntry records, built through PlayerDaoBase
 * from a list or a dictionary. CloneRaw produces a copy by passing ToDict's output to the
 * dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserTimeLimitedSaleGachaData : PlayerDaoBase<UserTimeLimitedSaleGachaDataEntry>
    {
        public UserTimeLimitedSaleGachaData(IList list)
            : base(list)
        {
        }

        public UserTimeLimitedSaleGachaData(IDictionary dict)
            : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new UserTimeLimitedSaleGachaData(ToDict());
        }
    }
}
