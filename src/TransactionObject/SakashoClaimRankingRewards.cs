/*
 * Sends a claim-rewards request for one ranking id through SakashoRanking and wraps it as a
 * cancelable request for the observable base class.
 */
using System.Collections;
using MIDEFEN.Domain.TransactionObject;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.TransactionObject
{
    public class SakashoClaimRankingRewards : ObservableSakashoApiBase<SakashoClaimRankingRewards.Result>
    {
        private int _rankingId;

        public SakashoClaimRankingRewards(int rankingId)
        {
            _rankingId = rankingId;
        }

        protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
        {
            return SakashoRanking.ClaimRankingRewards(_rankingId, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
        }

        protected override Result Parse(IDictionary dict)
        {
            // The response dictionary is not read. Every field of the returned Result keeps its
            // default, such as DataStatus 0 and InventoryIds null.
            var result = new Result();

            return result;
        }

        public class Result : SakashoResponseBase, IDataStatusCheckableSakashoResponse
        {
            public int DataStatus { get; set; }
            public long CreatedAt { get; set; }
            public long UpdatedAt { get; set; }
            public long[] InventoryIds { get; set; }
        }
    }
}
