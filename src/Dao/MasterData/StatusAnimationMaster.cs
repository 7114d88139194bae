/*
 * Collection of StatusAnimationMasterEntry rows, built through MasterDaoBase from either a list or
 * a dictionary. CloneRaw copies it by passing the result of ToDict to the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class StatusAnimationMaster : MasterDaoBase<StatusAnimationMasterEntry>
    {
        public StatusAnimationMaster(IList list) : base(list)
        {
        }

        public StatusAnimationMaster(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new StatusAnimationMaster(this.ToDict());
        }
    }
}
