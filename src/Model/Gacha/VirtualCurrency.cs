
/*
 * Value type pairing a currency ID with a free flag; GetGachas reads both to choose products and
 * tag entries. Two preset instances cover the gem currency, which is not free, and the free
 * currency.
 */
namespace Mana.Model.Gacha
{
    public struct VirtualCurrency : IVirtualCurrency
    {
        public int Id { get; private set; }
        public bool IsFree { get; private set; }

        public VirtualCurrency(int currencyId, bool isFree)
            : this()
        {
            Id = currencyId;
            IsFree = isFree;
        }

        public VirtualCurrency(VirtualCurrency other)
            : this(other.Id, other.IsFree)
        { }

        public static readonly VirtualCurrency Gem = new VirtualCurrency(100, false);
        public static readonly VirtualCurrency Free = new VirtualCurrency(9999, true);
    }
}
