/*
 * Modal window that lists past rank-match results. Show first destroys every row from the previous
 * opening. It then spawns one RankMatchPastRankingListBase per view under the list transform,
 * fills it, and only then opens the window through the base ModalWindow. Rows are created fresh on
 * every Show instead of being pooled.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Colosseum.UI.PastRanking;
using Mana.GameComponent.Common.UI;
using Mana.Model.Colosseum.RankMatch;
using Mana.Resource;
using Mana.TransactionObject;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    public class PastRankMatchRankingWindow : ModalWindow
    {
        [SerializeField]
        protected GameObject _pastRankingListBasePrefab;
        
        [SerializeField]
        protected Transform _pastRankingListBaseTransform;
        
        [SerializeField]
        protected Text _noRecordText;

        /// <summary>
        /// PastRankingListBaseのリスト
        /// </summary>
        private List<RankMatchPastRankingListBase> _pastRankingBaseList = new List<RankMatchPastRankingListBase>();
        
        /// <summary>
        /// 過去のランキングウィンドウの表示
        /// </summary>
        /// <param name="pastRankingViewList"></param>
        public void Show(List<PastRankingView> pastRankingViewList)
        {
            _ResetView();
            _CreatePastRankingList(pastRankingViewList);
            // The rows are already in place when the base window opens.
            base.Show();
        }

        /// <summary>
        /// ランク一覧の作成
        /// </summary>
        /// <param name="pastRankingViewList">過去ランキングのリスト</param>
        private void _CreatePastRankingList(List<PastRankingView> pastRankingViewList)
        {
            // A null or empty list shows the no-record text and spawns no rows.
            if (pastRankingViewList == null || pastRankingViewList.Count == 0)
            {
                _noRecordText.gameObject.SetActive(true);
                return;
            }

            for (int i = 0; i < pastRankingViewList.Count; i++)
            {
                PastRankingView pastRanking = pastRankingViewList[i];
                RankMatchPastRankingListBase listItem =
                    _pastRankingListBasePrefab.SpawnPrefab<RankMatchPastRankingListBase>(_pastRankingListBaseTransform);
                listItem.SetData(pastRanking);
                _pastRankingBaseList.Add(listItem);
            }
        }

        /// <summary>
        /// ランキングリストを全て除去
        /// </summary>
        private void _ResetView()
        {
            for (int i = 0; i < _pastRankingBaseList.Count; i++)
            {
                RankMatchPastRankingListBase rankMatchPastRankingListBase = _pastRankingBaseList[i];
                // Destroy removes the row objects. Clearing the list afterwards stops the next
                // Show from trying to destroy them again.
                Destroy(rankMatchPastRankingListBase.gameObject);
            }

            _pastRankingBaseList.Clear();
        }
    }
}
