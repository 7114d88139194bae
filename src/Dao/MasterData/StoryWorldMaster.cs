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
    public class StoryWorldMaster : MasterDaoBase<StoryWorldMasterEntry>
    {
        public StoryWorldMaster(IList list) : base(list)
        {
        }

        public StoryWorldMaster(IDictionary dict) : base(dict)
        {
        }
        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new StoryWorldMaster(this.ToDict());
        }
    }
    #endregion
}
