/*
 * Player data collection of UserUsableGuardianDataEntry records, built through PlayerDaoBase.
 * CloneRaw copies it by passing ToDict's output to the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserUsableGuardianData : PlayerDaoBase<UserUsableGuardianDataEntry>
    {
        public UserUsableGuardianData(IList list) : base(list)
        {
        }

        public UserUsableGuardianData(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new UserUsableGuardianData(ToDict());
        }
    }
}
