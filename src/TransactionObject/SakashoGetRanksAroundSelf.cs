/*
 * Fetches the ranks around the current player for one ranking and parses each entry under "ranks"
 * into a RankData on a RankingPage.
 */
using System.Collections;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.TransactionObject
{
    public class SakashoGetRanksAroundSelf : ObservableSakashoApiBase<RankingPage>
    {
        private const string LIST_KEY = "ranks";

        private int _rankingId;
        private int _from;
        private int _to;

        public SakashoGetRanksAroundSelf(int rankingId, int from = -4, int to = 5)
        {
            _rankingId = rankingId;
            _from = from;
            _to = to;
        }

        protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
        {
            // The second argument is fixed at 0, the slot where SakashoGetTopRanks passes its rank
            // type. The from and to values are passed unchanged.
            return SakashoRanking.GetRanksAroundSelf(_rankingId, 0, _from, _to, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
        }

        protected override RankingPage Parse(IDictionary dict)
        {
            var result = new RankingPage();

            // Entries are added in response order. A missing "ranks" key makes the loop throw, and
            // any RankData parse failure aborts the whole page.
            foreach (IDictionary data in (IList) dict[LIST_KEY])
            {
                var rankData = new RankData();
                rankData.Parse(data);
                result.EntryList.Add(rankData);
            }

            return result;
        }
    }
}
