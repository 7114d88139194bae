/*
 * Resolves ranking keys to numeric ranking ids through the ranking-records API, then fetches,
 * caches and updates ranking pages for those ids as UniRx observables. Every public fetch first
 * goes through _FetchRankingIdByEventLeagueId, whose key-to-id map is static and so shared by all
 * instances. The fetched pages sit in per-instance fields that the synchronous getters read. The
 * getters return null or -1 until the matching observable has been subscribed and has completed.
 * The next-rank fetch reads the self rank that the around-self fetch cached, so
 * SakashoGetRanksAroundSelf must finish first for the same key.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using TeldaRel.Transaction;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.TransactionObject;

// ReSharper disable once CheckNamespace

namespace Mana.Service.Colosseum
{
    public class RankingService
    {
        //ランキング類：NEXT 1件
        private RankingPage _rankingPageNext = null;

        //ランキング類：TOP xxx件
        private Dictionary<uint, RankingPage> _rankingPageTop = new Dictionary<uint, RankingPage>();

        //assume levelup で登録した、ランキング情報
        private Dictionary<uint, RankingPage> _mapRankingIdSelfRankingPage = new Dictionary<uint, RankingPage>();

        /// <summary>
        /// Static, so any instance fills it and every instance reads it; keys are the name_for_api
        /// values from the records API and values are the ranking ids cast to uint.
        /// ResetProcessCache empties only this map; the per-instance page caches are left as they
        /// are.
        /// </summary>
        private static Dictionary<string, uint> _mapUniqueKeyToRankingId = new Dictionary<string, uint>();

        /// <summary>
        /// ゲームをプロセス起動するたびに、リフレッシュする必要がある情報をクリアしておく
        /// </summary>
        public static void ResetProcessCache()
        {
            _mapUniqueKeyToRankingId.Clear();
        }

        /// <summary>
        /// ランキング一覧を取得
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <returns></returns>
        public RankingPage GetRankingPage(string uniqueKey)
        {
            // Returns the page that _SakashoGetRanksAroundSelf stored for this key's id. The
            // result is null when the key was never resolved, when that fetch has not run, or when
            // it stored a null page after a swallowed not-found error.
            if (!_mapUniqueKeyToRankingId.ContainsKey(uniqueKey))
            {
                return null;
            }
            uint rankingId = _mapUniqueKeyToRankingId[uniqueKey];

            if (!_mapRankingIdSelfRankingPage.ContainsKey(rankingId))
            {
                return null;
            }
            return _mapRankingIdSelfRankingPage[rankingId];
        }

        /// <summary>
        /// 自身のランキング情報を取得する
        /// </summary>
        /// <param name="userProfile"></param>
        /// <param name="uniqueKey"></param>
        /// <returns></returns>
        public RankData GetSelfRankData(UserProfile userProfile, string uniqueKey)
        {
            var rankingPage = GetRankingPage(uniqueKey);
            if (rankingPage == null)
            {
                return null;
            }
            // List.Find returns the first entry whose PlayerId equals the user's SakashoUserId, or
            // null when the user is not on the cached around-self page.
            return rankingPage.EntryList.Find((RankData item) => { return item.PlayerId == userProfile.UserProfileModel.SakashoUserId; });
        }

        /// <summary>
        /// TOP xxx件
        /// ランキングを取得
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <returns></returns>
        public RankingPage GetTopRankingPage(string uniqueKey)
        {
            if (!_mapUniqueKeyToRankingId.ContainsKey(uniqueKey))
            {
                return null;
            }
            uint rankingId = _mapUniqueKeyToRankingId[uniqueKey];

            // Filled by _SakashoGetTopRanksProcess; a null page stored after a not-found error
            // also comes back as null.
            if (!_rankingPageTop.ContainsKey(rankingId))
            {
                return null;
            }

            return _rankingPageTop[rankingId];
        }

        /// <summary>
        /// NEXT 1件
        /// 次のポイント数を取得する
        /// </summary>
        public int GetNextRewardPointNum(string uniqueKey, UserEventMatchModel userEventMatchModel)
        {
            // _rankingPageNext is a single slot holding the last next-rank page fetched for any
            // key. The method returns -1 when there is no page or the page does not hold exactly
            // one entry. Example: a self rank of 5 fetched the entry at rank 4, and that entry's
            // Score is returned.
            if (_rankingPageNext == null || _rankingPageNext.EntryList.Count != 1)
            {
                return -1;
            }

            return _rankingPageNext.EntryList[0].Score;
        }

        /// <summary>
        /// 言わずと知れた「自分の周囲の順位」ドン
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <returns></returns>
        public IObservable<Unit> SakashoGetRanksAroundSelf(string uniqueKey)
        {
            // The id lookup starts when this method is called; the around-self request runs only
            // once the returned observable is subscribed. Completion means the page, or null, has
            // been stored for GetRankingPage and GetSelfRankData.
            return _FetchRankingIdByEventLeagueId(uniqueKey)
                .SelectMany(rankingId =>
                    _SakashoGetRanksAroundSelf(rankingId)
                    );
        }

        /// <summary>
        /// 戦闘タイプ別ランキング表示
        /// 「Topxxxランキング」を取得する
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <param name="battleType"> 戦闘タイプ </param>
        /// <returns></returns>
        public IObservable<Unit> SakashoGetTopRanksProcess(string uniqueKey, BattleType battleType)
        {
            return _FetchRankingIdByEventLeagueId(uniqueKey)
                .SelectMany(rankingId =>
                    _SakashoGetTopRanksProcess(rankingId, battleType)
                    );
        }

        /// <summary>
        /// 「次のランキング」ドン
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <param name="userProfile"></param>
        /// <returns></returns>
        public IObservable<Unit> SakashoGetNextRankProcess(string uniqueKey, UserProfile userProfile)
        {
            // Subscribe this after SakashoGetRanksAroundSelf has completed for the same key,
            // because the next rank is derived from the cached self entry. Without that entry it
            // completes without sending any request.
            return _FetchRankingIdByEventLeagueId(uniqueKey)
                .SelectMany(rankingId =>
                    _SakashoGetNextRankProcess(rankingId, uniqueKey, userProfile)
                    );
        }

        /// <summary>
        /// スコア情報を更新する（上書き）
        /// </summary>
        public IObservable<SakashoUpdateRankingScore.Result> SakashoUpdateRankingScore(string uniqueKey, double score,
            string extra)
        {
            return _FetchRankingIdByEventLeagueId(uniqueKey)
                .SelectMany(rankingId =>
                    _SakashoUpdateRankingScore(rankingId, score, extra)
                    );
        }

        /// <summary>
        /// ランキング情報を取得する
        /// </summary>
        public IObservable<SakashoGetRankingRecordsByKeys.Result> SakashoGetRankingRecordsByKeys(string[] keys)
        {
            // Defer builds and enqueues a fresh request on each subscription, so nothing is sent
            // before subscribing and each resubscription sends again.
            return Observable.Defer(() =>
            {
                var api = new SakashoGetRankingRecordsByKeys(keys);
                TransactionManager.EnqueueOrStart(api);

                // Errors fall into three groups. The two not-found ids are expected when no
                // ranking exists and yield a null result. The common and level errors are rethrown
                // to the subscriber. Any other id goes to MANA_ASSERT.Fail, with the first key,
                // before the null fallback below.
                return api.Catch<SakashoGetRankingRecordsByKeys.Result, SakashoException>((SakashoException e) =>
                {
                    // 補足
                    // ランキングがない場合にエラーになるので無視してもらう
                    switch (e.ErrorId)
                    {
                        case SakashoErrorId.RANKING_RECORD_NOT_FOUND:
                        case SakashoErrorId.RANKING_NOT_FOUND:
                            break;
                        case SakashoErrorId.COMMON_ERROR_ISSUING_EXCLUSIVE_CONTROL:
                        case SakashoErrorId.COMMON_ERROR_BAD_REQUEST:
                        case SakashoErrorId.COMMON_ERROR_GROUP_AUTHENTICATION:
                        case SakashoErrorId.COMMON_ERROR_CORRESPONDENCE_GAME_SOFTWARE_VERSION:
                        case SakashoErrorId.PLAYER_LEVEL_HIGHER_THAN_MAXIMUM:
                            throw e;
                        default:
                            MANA_ASSERT.Fail((int)e.ErrorId, e.ErrorCode + " keys:" + keys[0]);
                            break;
                    }

                    SakashoGetRankingRecordsByKeys.Result result = null;
                    return Observable.Return(result);
                });
            });
        }

        /// <summary>
        /// ランキングに紐付く rankingId を取得する
        /// </summary>
        private IObservable<uint> _FetchRankingIdByEventLeagueId(string uniqueKey)
        {
            //cache check
            if (_mapUniqueKeyToRankingId.ContainsKey(uniqueKey))
            {
                // A cached id is emitted at once with no request; this check runs when the method
                // is called, not on subscription.
                return Observable.Return(_mapUniqueKeyToRankingId[uniqueKey]);
            }

            var keys = new[] { uniqueKey.ToString() };

            // Makes one request for this single key, then caches every ranking in the response
            // under its name_for_api.
            return SakashoGetRankingRecordsByKeys(keys)
                .SelectMany((SakashoGetRankingRecordsByKeys.Result arg) =>
                {
                    if (arg != null)
                    {
                        for (int i = 0, imax = arg.rankings.Count; i < imax; ++i)
                        {
                            var rankings = arg.rankings[i];
                            _mapUniqueKeyToRankingId[rankings.name_for_api] = (uint)rankings.id;
                        }
                    }
                    // When the result is null or lacks the key, 0 is emitted and the callers go on
                    // with ranking id 0. Because 0 is never cached, the next call asks the server
                    // again.
                    uint returnId = (_mapUniqueKeyToRankingId.ContainsKey(uniqueKey) ? _mapUniqueKeyToRankingId[uniqueKey] : 0u);
                    return Observable.Return(returnId);
                });
        }

        /// <summary>
        /// 「自分の周囲のランキング」を取得する
        /// </summary>
        private IObservable<Unit> _SakashoGetRanksAroundSelf(uint rankingId)
        {
            return Observable.Defer(() =>
            {
                var api = new SakashoGetRanksAroundSelf((int)rankingId, -4, 5);
                TransactionManager.EnqueueOrStart(api);
                // Only the two not-found ids are swallowed here and turned into a null page. The
                // common and level errors are rethrown, and any other id goes to MANA_ASSERT.Fail
                // before the same null page.
                return api.Catch((SakashoException e) =>
                {
                    // 補足
                    // ランキングがない場合にエラーになるので無視してもらう
                    switch (e.ErrorId)
                    {
                        case SakashoErrorId.RANKINGS_KEYS_NOT_FOUND:
                        case SakashoErrorId.PLAYER_NOT_IN_RANKING:
                            break;
                        case SakashoErrorId.COMMON_ERROR_ISSUING_EXCLUSIVE_CONTROL:
                        case SakashoErrorId.COMMON_ERROR_BAD_REQUEST:
                        case SakashoErrorId.COMMON_ERROR_GROUP_AUTHENTICATION:
                        case SakashoErrorId.COMMON_ERROR_CORRESPONDENCE_GAME_SOFTWARE_VERSION:
                        case SakashoErrorId.PLAYER_LEVEL_HIGHER_THAN_MAXIMUM:
                            throw e;
                        default:
                            MANA_ASSERT.Fail((int)e.ErrorId, e.ErrorCode + " rankingId:" + rankingId.ToString());
                            break;
                    }

                    RankingPage rankingPage = null;
                    return Observable.Return(rankingPage);

                }).SelectMany((RankingPage rankingPage) =>
                {
                    // Stores even a null page and overwrites any earlier page for this id. After a
                    // swallowed error, GetRankingPage and GetSelfRankData therefore return null.
                    _mapRankingIdSelfRankingPage[rankingId] = rankingPage;

                    return Observable.ReturnUnit();
                });
            });
        }

        /// <summary>
        /// 戦闘タイプ別ランキング
        /// 「Topxxxランキング」を取得する
        /// </summary>
        private IObservable<Unit> _SakashoGetTopRanksProcess(uint rankingId, BattleType battleType)
        {
            // The third and fourth request arguments come from Config tables keyed by the battle
            // type's name, read when the method is called rather than on subscription.
            var ipp = Config.BATTLE_TYPE_TO_TOP_IPP_NUM[battleType.ToString()];
            var page = Config.BATTLE_TYPE_TO_TOP_PAGE_NUM[battleType.ToString()];

            return Observable.Defer(() =>
            {
                var api = new SakashoGetTopRanks((int)rankingId, 0, page, ipp);
                TransactionManager.EnqueueOrStart(api);
                // Here every error except the two not-found ids is rethrown to the subscriber,
                // with no assert path.
                return api.Catch((SakashoException e) =>
                {
                    // 補足
                    // ランキングがない場合にエラーになるので無視してもらう
                    switch (e.ErrorId)
                    {
                        case SakashoErrorId.RANKINGS_KEYS_NOT_FOUND:
                        case SakashoErrorId.PLAYER_NOT_IN_RANKING:
                            break;
                        default:
                            throw e;
                    }

                    RankingPage rankingPage = null;
                    return Observable.Return(rankingPage);

                }).SelectMany((RankingPage rankingPage) =>
                {
                    // Keyed by ranking id only, so fetching the same ranking for another battle
                    // type replaces the earlier page.
                    _rankingPageTop[rankingId] = rankingPage;

                    return Observable.ReturnUnit();
                });
            });
        }

        private IObservable<Unit> _SakashoGetNextRankProcess(uint rankingId, string uniqueKey, UserProfile userProfile)
        {
            return Observable.Defer(() =>
            {
                // Read inside Defer, so the self rank is taken at subscription time from the page
                // _SakashoGetRanksAroundSelf cached.
                var r = GetSelfRankData(userProfile, uniqueKey);
                //プレイヤーが当てはまるランキング情報がないならそもそも次ランクもない
                if (r == null)
                {
                    // With no self entry there is no request, and _rankingPageNext keeps whatever
                    // it held before.
                    return Observable.ReturnUnit();
                }

                //自身のランキングから翌ランキングを退避しておくため、引数に-1の瞬間ハメを追加する
                int inMinRank = System.Math.Max(r.Rank - 1, 1);

                // 次のランキングの、1件目
                int rankAtFirst = inMinRank;
                int numNextRanking = 1;

                // Asks for numNextRanking entries starting at rankAtFirst. A self rank of 5 asks
                // from rank 4, while ranks 1 and 2 both ask from rank 1 because of the Max clamp.
                var api = new SakashoGetTopRanks((int)rankingId, 0, rankAtFirst, numNextRanking);
                TransactionManager.EnqueueOrStart(api);
                return api.Catch((SakashoException e) =>
                {
                    // 補足
                    // ランキングがない場合にエラーになるので無視してもらう
                    switch (e.ErrorId)
                    {
                        case SakashoErrorId.RANKINGS_KEYS_NOT_FOUND:
                        case SakashoErrorId.PLAYER_NOT_IN_RANKING:
                            break;
                        default:
                            throw e;
                    }

                    RankingPage rankingPage = null;
                    return Observable.Return(rankingPage);

                }).SelectMany((RankingPage rankingPage) =>
                {
                    // A null page from a swallowed error empties the slot, so
                    // GetNextRewardPointNum then returns -1.
                    _rankingPageNext = rankingPage;

                    return Observable.ReturnUnit();
                });
            });
        }

        /// <summary>
        /// SakashoApi:スコアを更新
        /// </summary>
        private IObservable<SakashoUpdateRankingScore.Result> _SakashoUpdateRankingScore(uint rankingId, double score,
            string extra)
        {
            return Observable.Defer(() =>
            {
                var api = new SakashoUpdateRankingScore((int)rankingId, score, extra);
                TransactionManager.EnqueueOrStart(api);
                // EXTRA_SIZE_EXCESSIVE and the common and level errors reach the subscriber. Any
                // other id goes to MANA_ASSERT.Fail before a null result is emitted in place of
                // the API result.
                return api.Catch((SakashoException e) =>
                {
                    switch (e.ErrorId)
                    {
                        case SakashoErrorId.EXTRA_SIZE_EXCESSIVE:
                            // 大きすぎる場合はエラーにするだけでいい
                            throw e;
                        case SakashoErrorId.COMMON_ERROR_ISSUING_EXCLUSIVE_CONTROL:
                        case SakashoErrorId.COMMON_ERROR_BAD_REQUEST:
                        case SakashoErrorId.COMMON_ERROR_GROUP_AUTHENTICATION:
                        case SakashoErrorId.COMMON_ERROR_CORRESPONDENCE_GAME_SOFTWARE_VERSION:
                        case SakashoErrorId.PLAYER_LEVEL_HIGHER_THAN_MAXIMUM:
                            throw e;
                        default:
                            MANA_ASSERT.Fail((int)e.ErrorId, e.ErrorCode + " rankingId:" + rankingId.ToString());
                            break;
                    }

                    SakashoUpdateRankingScore.Result result = null;
                    return Observable.Return(result);
                });
            });
        }

    }
}
