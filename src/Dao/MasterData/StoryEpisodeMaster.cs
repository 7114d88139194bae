/*
 * Collection of StoryEpisodeMasterEntry rows, built through MasterDaoBase from a list or a
 * dictionary. CloneRaw copies it by passing the result of ToDict to the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class StoryEpisodeMaster : MasterDaoBase<StoryEpisodeMasterEntry>
    {
        public StoryEpisodeMaster(IList list) : base(list)
        {
        }

        public StoryEpisodeMaster(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new StoryEpisodeMaster(this.ToDict());
        }
    }
}
