/*
 * Immutable reward request made of a type, an ID and a count, with value equality over all three
 * fields.
 */
namespace Mana.Model.Reward
{
	public class RewardArg // NOTE: クラスではなく構造体の方が存在意義があると思いますが念のため残しとくとかで.. claimRewardsapi参照
	{
		public readonly RewardType type;
		public readonly uint id;
		public readonly int num;

		public RewardArg (RewardType type, uint id, int num)
		{
			this.type = type;
			this.id = id;
			this.num = num;
		}

		public bool Equals(RewardArg other)
		{
			if (other == null) {
				return false;
			}

			return
				type == other.type &&
				id == other.id &&
				num == other.num;
		}

		public override bool Equals(object obj)
		{
			// Requires an exact runtime type match, so through this overload a subclass instance
			// never equals a plain RewardArg.
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}

			return Equals ((RewardArg)obj);
		}

		public override int GetHashCode()
		{
			// XOR of the three fields' hashes; equal fields give equal hashes, which keeps it
			// consistent with Equals.
			return type.GetHashCode() ^ id.GetHashCode() ^ num.GetHashCode();
		}
	}
}
