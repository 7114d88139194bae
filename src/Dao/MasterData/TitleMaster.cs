/*
 * Holds the title master rows as TitleMasterEntry objects on top of MasterDaoBase and can be built
 * from a list or a dictionary; CloneRaw copies it by rebuilding from its own ToDict output.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class TitleMaster : MasterDaoBase<TitleMasterEntry>
    {
        public TitleMaster(IList list) : base(list)
        {
        }
        public TitleMaster(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new TitleMaster(ToDict());
        }
    }
}
