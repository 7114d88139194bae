using Mana.Model.Gacha;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Gacha hall row with its text: order, info page key, what it can be paid with, the time-limited
    /// rank-up sale settings, and its names and gem-only description.
    /// </summary>
    public class GachaHallModel
    {
        public GachaHallModel()
        {
        }

        public GachaHallModel(uint id, uint dispOrder, string infoUniqueKey, PayableResourceType payableResourceType, uint timeLimitedSaleRankIdThreshold, uint timeLimitedSaleSpan, string name, string ticketName, string gemOnlyGachaDescriptionTitle, string gemOnlyGachaDescriptionBody)
        {
            ID = id;
            DispOrder = dispOrder;
            InfoUniqueKey = infoUniqueKey;
            PayableResourceType = payableResourceType;
            TimeLimitedSaleRankIdThreshold = timeLimitedSaleRankIdThreshold;
            TimeLimitedSaleSpan = timeLimitedSaleSpan;
            Name = name;
            TicketName = ticketName;
            GemOnlyGachaDescriptionTitle = gemOnlyGachaDescriptionTitle;
            GemOnlyGachaDescriptionBody = gemOnlyGachaDescriptionBody;
        }

        public uint ID { get; private set; }

        public uint DispOrder { get; private set; }

        public string InfoUniqueKey { get; private set; }

        public PayableResourceType PayableResourceType { get; private set; }

        /// <summary>
        /// Highest rank id at which the sale opens; 0 means the hall is not a rank-up sale.
        /// </summary>
        public uint TimeLimitedSaleRankIdThreshold { get; private set; }

        /// <summary>
        /// How long the sale stays open once it opens, in seconds.
        /// </summary>
        public uint TimeLimitedSaleSpan { get; private set; }

        public string Name { get; private set; }

        public string TicketName { get; private set; }

        public string GemOnlyGachaDescriptionTitle { get; private set; }

        public string GemOnlyGachaDescriptionBody { get; private set; }

        /// <summary>
        /// A rank-up sale gacha is one with a rank threshold set.
        /// </summary>
        public bool IsRankUpSaleGacha()
        {
            return TimeLimitedSaleRankIdThreshold != 0;
        }
    }
}
