/*
 * Modal window that lists the player's past event-match results, one PastRankingListBase per
 * UserPastRanking. Each Show destroys the previous rows, spawns and fills new ones in list order,
 * then opens the window through ModalWindow.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Colosseum.UI.PastRanking;
using Mana.GameComponent.Common.UI;
using Mana.Model.Colosseum;
using Mana.Resource;
using Mana.TransactionObject;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    public class PastRankingWindow : ModalWindow
    {
        [SerializeField] 
        private GameObject _pastRankingListBasePrefab;
        
        [SerializeField]
        private Transform _pastRankingListBaseTransform;
        
        [SerializeField]
        private Text _noRecordText;

        /// <summary>
        /// PastRankingListBaseのリスト
        /// </summary>
        private List<PastRankingListBase> _pastRankingBaseList = new List<PastRankingListBase>();
        
        /// <summary>
        /// 過去のランキングウィンドウの表示
        /// </summary>
        /// <param name="pastRankingList"></param>
        public void Show(List<UserPastRanking> pastRankingList)
        {
            _ResetView();
            _CreatePastRankingList(pastRankingList);
            base.Show();
        }

        /// <summary>
        /// ランク一覧の作成
        /// </summary>
        /// <param name="pastRankingList">過去ランキングのリスト</param>
        private void _CreatePastRankingList(List<UserPastRanking> pastRankingList)
        {
            // An empty list shows the no-record text and creates no rows.
            if (pastRankingList.Count == 0)
            {
                _noRecordText.gameObject.SetActive(true);
                return;
            }
            
            foreach (UserPastRanking pastRanking in pastRankingList)
            {
                PastRankingListBase listItem = _pastRankingListBasePrefab.SpawnPrefab<PastRankingListBase>(_pastRankingListBaseTransform);
                // Each entry supplies its own match type. In a list that mixes types, only the
                // THREE_TIMES_LOSE_END entries show their points.
                listItem.SetData(pastRanking, pastRanking.EventMatchType);
                _pastRankingBaseList.Add(listItem);
            }
        }

        /// <summary>
        /// ランキングリストを全て除去
        /// </summary>
        private void _ResetView()
        {
            foreach (PastRankingListBase pastRankingListBase in _pastRankingBaseList)
            {
                Destroy(pastRankingListBase.gameObject);
            }

            // Clearing after destroying leaves no stale references for the rows created next.
            _pastRankingBaseList.Clear();
        }

    }

}
