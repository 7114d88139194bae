/*
 * Holds one gacha product fluctuation entry from master data: ID, gacha type, currency, purchase
 * times, product label and repeat flag. The properties are set only through the full constructor.
 * The parameterless constructor leaves every property at its default, so ID is 0.
 */
using Mana.Dao.MasterData;
using Mana.Model.Gacha;

namespace Mana.Model.MasterData
{
    public class GachaProductFluctuationsModel
    {
        public uint ID { get; private set; }

        public GachaType GachaType { get; private set; }

        public CurrencyType CurrencyType { get; private set; }

        public int PurchaseTimes { get; private set; }

        public ProductLabel ProductLabel { get; private set; }

        public bool IsRepeat { get; private set; }

        public GachaProductFluctuationsModel()
        {
        }

        public GachaProductFluctuationsModel(uint id, GachaType gachaType, CurrencyType currencyType, int purchaseTimes, ProductLabel productLabel, bool isRepeat)
        {
            ID = id;
            GachaType = gachaType;
            CurrencyType = currencyType;
            PurchaseTimes = purchaseTimes;
            ProductLabel = productLabel;
            IsRepeat = isRepeat;
        }
    }
}
