/*
 * Player data collection of UserTutorialProgressDataEntry records, built through PlayerDaoBase
 * from a list or a dictionary. CloneRaw copies it by passing ToDict's output to the dictionary
 * constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserTutorialProgressData : PlayerDaoBase<UserTutorialProgressDataEntry>
    {
        public UserTutorialProgressData(IList list) : base(list)
        {
        }

        public UserTutorialProgressData(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new UserTutorialProgressData(ToDict());
        }
    }
}
