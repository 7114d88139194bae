/*
 * Player data collection of UserSNSMigrationDataEntry records, built from a list or a dictionary
 * through PlayerDaoBase. CloneRaw makes a copy by feeding ToDict's output back into the dictionary
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserSNSMigrationData : PlayerDaoBase<UserSNSMigrationDataEntry>
    {
        public UserSNSMigrationData(IList list)
            : base(list)
        {
        }

        public UserSNSMigrationData(IDictionary dict)
            : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new UserSNSMigrationData(ToDict());
        }
    }
}
