/*
 * Player data collection of UserTitleDataEntry records, built through PlayerDaoBase. CloneRaw
 * copies it by passing ToDict's output to the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using Mana.Dao.PlayerData;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserTitleData : PlayerDaoBase<UserTitleDataEntry>
    {
        public UserTitleData(IList list) : base(list)
        {
        }

        public UserTitleData(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new UserTitleData(ToDict());
        }
    }
}
