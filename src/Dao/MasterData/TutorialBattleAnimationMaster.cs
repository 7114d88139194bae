/*
 * Holds the tutorial battle animation rows as TutorialBattleAnimationMasterEntry objects through
 * MasterDaoBase. It can be built from a list or a dictionary, and CloneRaw rebuilds a copy from
 * ToDict.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class TutorialBattleAnimationMaster : MasterDaoBase<TutorialBattleAnimationMasterEntry>
    {
        public TutorialBattleAnimationMaster(IList list) : base(list)
        {
        }
        public TutorialBattleAnimationMaster(IDictionary dict) : base(dict)
        {
        }

        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            return new TutorialBattleAnimationMaster(ToDict());
        }
    }
}
