/*
 * Gacha contract extending IGachaProduct; Draw returns an observable result and, unless told
 * otherwise, draws once with no currency repository.
 */
using Mana.Repository.PlayerData;
using UniRx;

namespace Mana.Model.Gacha
{
    public interface IGacha : IGachaProduct
    {
        IObservable<GachaResult> Draw(
            GachaProduct.GachaResourceType resourceType,
            int times = 1,
            UserVirtualCurrencyRepository userVirtualCurrencyRepository = null);
    }
}
