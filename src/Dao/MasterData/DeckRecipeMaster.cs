/*
 * Master table of deck recipe entries on MasterDaoBase; CloneRaw builds a new instance from what
 * ToDict returns.
 */
namespace Mana.Dao.MasterData
{
    using TeldaRel.Transaction;
    using System.Collections;
    using UnityEngine.Scripting;

    public class DeckRecipeMaster : MasterDaoBase<DeckRecipeMasterEntry>
    {
        public DeckRecipeMaster(IList list) : base(list) { }

        public DeckRecipeMaster(IDictionary dict) : base(dict) { }

        [Preserve]
        public override Dao CloneRaw()
        {
            return new DeckRecipeMaster(ToDict());
        }
    }
}
