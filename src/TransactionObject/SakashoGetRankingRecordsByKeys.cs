/*
 * Requests ranking records for a set of keys and turns the "rankings" list in the response into
 * Ranking objects, each holding an id and an API name. The outer Parse creates a Result and lets
 * Result.Parse fill it.
 */
using TeldaRel.Transaction;
using UniRx;
using System.Collections;
using System.Collections.Generic;

namespace Mana.TransactionObject
{
    public class SakashoGetRankingRecordsByKeys : ObservableSakashoApiBase<SakashoGetRankingRecordsByKeys.Result>
    {
        private string[] _keys;

        public SakashoGetRankingRecordsByKeys(string[] keys)
        {
            _keys = keys;
        }

        protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
        {
            return SakashoRanking.GetRankingRecordsByKeys(_keys, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
        }

        protected override Result Parse(IDictionary dict)
        {
            var result = new Result();
            result.Parse(dict);

            return result;
        }

        public class Result : SakashoResponseBase, IDataStatusCheckableSakashoResponse
        {
            public List<Ranking> rankings;

            /// <summary>
            /// Result.Parse does not set this, so it stays 0.
            /// </summary>
            public int DataStatus { get; set; }

            public void Parse(IDictionary parameters)
            {
                rankings = new List<Ranking>();
                
                // Each list element must be a dictionary. A missing "rankings" key gives a null
                // list, which makes the loop throw. An empty list yields an empty rankings.
                foreach (IDictionary ranking_dic in (IList)parameters["rankings"])
                {
                    var ranking = new Ranking();
                    ranking.Parse(ranking_dic);
                    rankings.Add(ranking);
                }
            }
        }

        public class Ranking
        {
            public int id;
            public string name_for_api;

            public void Parse(IDictionary parameters)
            {
                // The id is parsed from its string form, so any integer-valued entry works, but a
                // missing or non-integer value throws.
                id = int.Parse(parameters["id"].ToString());
                name_for_api = parameters["name_for_api"].ToString();
            }
        }
    }
}
