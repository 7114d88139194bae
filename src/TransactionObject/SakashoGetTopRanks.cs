/*
 * Fetches one page of top ranks for a ranking. Parsing of the "ranks" list is left to
 * SakashoPageParser, which yields a RankingPage of RankData.
 */
using TeldaRel.Transaction;
using UniRx;
using MIDEFEN.Domain.TransactionObject;

namespace Mana.TransactionObject
{
    public class SakashoGetTopRanks : ObservableSakashoApiBase<RankingPage>
    {
        private int _rankingId;
        private int _rankType;
        private int _page;
        private int _ipp;

        /// <summary>
        /// The defaults request page 1, rank type 0 and ipp 10. All four values pass through to
        /// GetTopRanks unchecked.
        /// </summary>
        public SakashoGetTopRanks(int rankingId, int rankType = 0, int page = 1, int ipp = 10)
        {
            _rankingId = rankingId;
            _rankType = rankType;
            _page = page;
            _ipp = ipp;
        }

        protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
        {
            return SakashoRanking.GetTopRanks(_rankingId, _rankType, _page, _ipp, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
        }

        protected override RankingPage Parse(System.Collections.IDictionary dict)
        {
            return SakashoPageParser<RankingPage, RankData>.Parse(dict, "ranks");
        }
    }
}
