/*
 * Submits a score and an extra string for one ranking and parses the rank and score returned in
 * the response.
 */
using TeldaRel.Transaction;
using System.Collections;
using UniRx;

namespace Mana.TransactionObject
{
    public class SakashoUpdateRankingScore : ObservableSakashoApiBase<SakashoUpdateRankingScore.Result>
    {
        private int _rankingId;
        private double _score;
        private string _extra;

        public SakashoUpdateRankingScore(int rankingId, double score, string extra)
        {
            _rankingId = rankingId;
            _score = score;
            _extra = extra;
        }

        protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
        {
            return SakashoRanking.UpdateRankingScore(_rankingId, _score, _extra, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
        }

        protected override Result Parse(IDictionary dict)
        {
            // Score is parsed as an int and then widened to long, so a returned score beyond int
            // range, or with a fraction such as "12.5", throws. Extra is always set to empty and
            // is not read from the response.
            return new Result
            {
                Rank = int.Parse(dict["rank"].ToString()), 
                Score = int.Parse(dict["score"].ToString()), 
                Extra = string.Empty
            };
        }

        public class Result : SakashoResponseBase
        {
            public int Rank { get; set; }
            public long Score { get; set; }
            public string Extra { get; set; }
        }
    }
}
