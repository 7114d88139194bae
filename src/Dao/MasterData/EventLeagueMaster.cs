/*
 * Master table of event league entries on MasterDaoBase, built from a list or a dictionary;
 * CloneRaw constructs a fresh instance from the current ToDict output.
 */
namespace Mana.Dao.MasterData
{
    using TeldaRel.Transaction;
    using System.Collections;
    using UnityEngine.Scripting;

    public class EventLeagueMaster : MasterDaoBase<EventLeagueMasterEntry>
    {
        public EventLeagueMaster(IList list) : base(list) { }

        public EventLeagueMaster(IDictionary dict) : base(dict) { }

        [Preserve]
        public override Dao CloneRaw()
        {
            return new EventLeagueMaster(ToDict());
        }
    }
}
