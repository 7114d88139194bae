/*
 * Master table of deck recipe label entries, built on MasterDaoBase from a list or a dictionary;
 * CloneRaw makes a new instance from the current ToDict output.
 */
namespace Mana.Dao.MasterData
{
    using TeldaRel.Transaction;
    using System.Collections;
    using UnityEngine.Scripting;

    public class DeckRecipeLabelMaster : MasterDaoBase<DeckRecipeLabelMasterEntry>
    {
        public DeckRecipeLabelMaster(IList list) : base(list) { }

        public DeckRecipeLabelMaster(IDictionary dict) : base(dict) { }

        [Preserve]
        public override Dao CloneRaw()
        {
            return new DeckRecipeLabelMaster(ToDict());
        }
    }
}
