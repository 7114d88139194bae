using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
#if DEBUG
    using UnityEngine;
#endif

    #region Dao/Master
    public class TipsMaster : MasterDaoBase<TipsMasterEntry>
    {
        public TipsMaster(IList list) : base(list)
        {
        }

        public TipsMaster(IDictionary dict) : base(dict)
        {
        }
        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new TipsMaster(this.ToDict());
        }
    }
    #endregion
}
