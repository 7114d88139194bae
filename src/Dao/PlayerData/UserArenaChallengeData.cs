/*
 * Player-data collection of arena challenge entries. CloneRaw copies it by building a new instance
 * from its own ToDict output.
 */
using System.Collections;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData{
	/// <summary>
	/// ユーザー闘技場挑戦情報
	/// </summary>
  public class UserArenaChallengeData : PlayerDaoBase<UserArenaChallengeDataEntry> {
    public UserArenaChallengeData(IList list) : base(list) { }
    public UserArenaChallengeData(IDictionary dict) : base(dict) { }

    [Preserve]
    public override TeldaRel.Transaction.Dao CloneRaw() {
      return new UserArenaChallengeData(ToDict());
    }
  }
}
