/*
 * Extends a reward row with rank-title badges. After the base class switches frames, it looks up
 * the reward's design entry by RewardId and turns on one of eight title objects. The four self
 * variants are used for the current reward and the other four for every other row, each chosen by
 * the entry's ColosseumSceneRankMatchButtonType. Each row creates its own repository and queries
 * it once per SetCurrent call.
 */
using Mana.GameComponent.Colosseum.UI.Reward;
using Mana.Model;
using Mana.Model.Colosseum;
using Mana.Repository.MasterData;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.UI.Reward
{
    /// <summary>
    /// 報酬一覧の個々の報酬。
    /// </summary>
    public class SuperPlayerRewardListBase : RewardListBase
    {
        /// <summary>
        /// レジェンドのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _selfLegendMasterSubject = null;

        /// <summary>
        /// ロイヤルのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _selfRoyalMasterSubject = null;

        /// <summary>
        /// グランドのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _selfGrandMasterSubject = null;

        /// <summary>
        /// マスターのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _selfMasterSubject = null;
        
        /// <summary>
        /// レジェンドのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _legendMasterSubject = null;

        /// <summary>
        /// ロイヤルのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _royalMasterSubject = null;

        /// <summary>
        /// グランドのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _grandMasterSubject = null;

        /// <summary>
        /// マスターのタイトル
        /// </summary>
        [SerializeField]
        protected GameObject _masterSubject = null;

        /// <summary>
        /// 報酬ID毎に依存する値が格納されているマスターデータ
        /// </summary>
        private readonly RankMatchRewardIdDesignRepository _rankMatchRewardIdDesignRepository = new RankMatchRewardIdDesignRepository();

        /// <summary>
        /// 受取可能な報酬か、この報酬の現在の順位がどの順位かによって、タイトルの背景を操作する
        /// </summary>
        public override void SetCurrent(bool isCurrentReward, RankingReward rankingReward)
        {
            // The lookup dereferences rankingReward, so this override needs a non-null reward;
            // RewardWindow passes the row's reward on every call.
            var rankMatchRewardIdDesign = _rankMatchRewardIdDesignRepository.CreateById(rankingReward.RewardId);
            base.SetCurrent(isCurrentReward, rankingReward);

            // isCurrentReward picks the self set. The mapping from case to object is the same in
            // both branches, with SRank going to the master title.
            if (isCurrentReward)
            {
                // 現在の順位が一致する称号
                switch (rankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType)
                {
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.SRank:
                        // Button types outside these four cases turn on no title. Titles are only
                        // activated here, never deactivated, so any other title that is on comes
                        // from the prefab.
                        _selfMasterSubject.SetActive(true);
                        break;
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.GrandMaster:
                        _selfGrandMasterSubject.SetActive(true);
                        break;
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.RoyalMaster:
                        _selfRoyalMasterSubject.SetActive(true);
                        break;
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.LegendMaster:
                        _selfLegendMasterSubject.SetActive(true);
                        break;
                }
            }
            else
            {
                // 称号
                switch (rankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType)
                {
                    // This is the same four-way mapping as above, applied to the non-self title
                    // objects for rows that are not the current reward.
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.SRank:
                        _masterSubject.SetActive(true);
                        break;
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.GrandMaster:
                        _grandMasterSubject.SetActive(true);
                        break;
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.RoyalMaster:
                        _royalMasterSubject.SetActive(true);
                        break;
                    case Model.RankMatchRewardIdDesign.ColosseumSceneRankMatchButtonType.LegendMaster:
                        _legendMasterSubject.SetActive(true);
                        break;
                }
            }
        }
    }
}
