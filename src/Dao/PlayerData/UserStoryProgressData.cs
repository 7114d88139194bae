/*
 * Player data collection of UserStoryProgressDataEntry records, built through PlayerDaoBase from a
 * list or a dictionary. CloneRaw copies it by passing ToDict's output to the dictionary
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserStoryProgressData : PlayerDaoBase<UserStoryProgressDataEntry>
    {
        public UserStoryProgressData(IList list) : base(list)
        {
        }

        public UserStoryProgressData(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new UserStoryProgressData(ToDict());
        }
    }
}
