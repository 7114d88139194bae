/*
 * Balance of one virtual currency; the two-argument constructor fixes the ID at 1, and Clone
 * copies all three values.
 */
namespace Mana.Model.PlayerData
{
	public class UserVirtualCurrencyModel
	{
		public UserVirtualCurrencyModel()
		{
		}

		public UserVirtualCurrencyModel(uint id, uint currencyID, int balance)
		{
			ID = id;
			CurrencyID = currencyID;
			Balance = balance;
		}

		public UserVirtualCurrencyModel(uint CurrencyID, int Balance) : this(1, CurrencyID, Balance)
		{
		}

		public uint ID { get; private set; }

		public uint CurrencyID { get; private set; }

		public int Balance { get; private set; }

		public UserVirtualCurrencyModel Clone()
		{
			return new UserVirtualCurrencyModel(ID, CurrencyID, Balance);
		}

		public int Increase(int value)
		{
			// checked makes int overflow throw OverflowException instead of wrapping; a negative
			// value lowers the balance.
			return Balance = checked(Balance + value);
		}

		public int Decrease(int value)
		{
			// No lower bound is enforced here, so the balance can go negative.
			return Balance = checked(Balance - value);
		}
	}
}
