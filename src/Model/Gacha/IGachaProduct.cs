/*
 * Read-only gacha product view: id, name, label, currency id, price, eye-catcher id list and free
 * flag.
 */
using System.Collections.Generic;

namespace Mana.Model.Gacha
{
    public interface IGachaProduct
    {
        uint ProductId { get; }
        string Name { get; }
        int Label { get; }
        int CurrencyId { get; }
        uint Price { get; }
        List<int> EyeCatcherIds { get; }
        bool IsFree { get; }
    }
}
