/*
 * Player-data collection of arena challenge history entries. CloneRaw copies it by building a new
 * instance from its own ToDict output.
 */
using System.Collections;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData{
  public class UserArenaChallengeHistoryData:PlayerDaoBase<UserArenaChallengeHistoryDataEntry> {
    public UserArenaChallengeHistoryData(IList list) : base(list) {}
    public UserArenaChallengeHistoryData(IDictionary dict) : base(dict) {}

    [Preserve]
    public override TeldaRel.Transaction.Dao CloneRaw() {
      return new UserArenaChallengeHistoryData(ToDict());
    }
  }
}
