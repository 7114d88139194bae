/*
 * Collection of StoryStageMasterEntry rows, built through MasterDaoBase from a list or a
 * dictionary. CloneRaw copies it by passing the result of ToDict to the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class StoryStageMaster : MasterDaoBase<StoryStageMasterEntry>
    {
        public StoryStageMaster(IList list) : base(list)
        {
        }

        public StoryStageMaster(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new StoryStageMaster(this.ToDict());
        }
    }
}
