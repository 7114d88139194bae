/*
 * A master table of CardStatusMasterEntry rows, built from either a list or a dictionary through
 * MasterDaoBase.
 */
using System.Collections;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
    public class CardStatusMaster : MasterDaoBase<CardStatusMasterEntry>
    {
        public CardStatusMaster(IList list) : base(list)
        {
        }

        public CardStatusMaster(IDictionary dict) : base(dict)
        {
        }

        [UnityEngine.Scripting.Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            // The copy is built from this table's ToDict output through the IDictionary
            // constructor.
            return new CardStatusMaster(ToDict());
        }
    }
}
