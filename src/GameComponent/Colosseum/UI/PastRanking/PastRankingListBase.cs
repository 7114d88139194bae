/*
 * Fills one row of a past event-match ranking list from a UserPastRanking entry. The window that
 * owns the rows spawns each one and calls SetData once, passing that entry's match type, which
 * decides whether the point text is shown. The texts are set through TextLocalization.SetValue,
 * and the rank icon is loaded from the resource manager by the entry's rank id.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Colosseum;
using Mana.Model.EventMatch;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.PastRanking
{
    public class PastRankingListBase :GameBehaviour
    {
        [SerializeField]
        private TextLocalization _titleText; //タイトル
        [SerializeField]
        private TextLocalization _rankingCountText; //ランキングカウント。日付
        [SerializeField]
        private TextLocalization _termText;
        
        [SerializeField]
        private TextLocalization _recordText;

        [SerializeField]
        private TextLocalization _pointNumText;

        [SerializeField]
        private TextLocalization _leagueNameText;

        [SerializeField]
        private TextLocalization _rankText;

        [SerializeField]
        private RawImage _rankImage;
        
        [SerializeField] 
        private GameObject _rankingCountObject;

        /// <summary>
        /// 過去ランキングデータから表示情報をセットする
        /// </summary>
        /// <param name="pastRanking"></param>
        public void SetData(UserPastRanking pastRanking,EventMatchType eventMatchType)
        {
            _titleText.SetValue(pastRanking.Title);
            _rankingCountText.SetValue(pastRanking.RankingCount.ToString());
            _termText.SetValue(pastRanking.Term);
            _recordText.SetValue(pastRanking.Record.ToString());
            // Points appear only for THREE_TIMES_LOSE_END. For any other type the point object is
            // hidden and its text is not updated.
            if (eventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
            {
                _pointNumText.gameObject.SetActive(true);
                _pointNumText.SetValue(pastRanking.PointNum.ToString());
            }
            else
            {
                _pointNumText.gameObject.SetActive(false);
            }
            _leagueNameText.SetValue(pastRanking.LeagueName);
            _rankText.SetValue(pastRanking.RankName);
            _rankImage.texture =
                ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, pastRanking.RankId);
            // The ranking count object is visible only when State equals 1; any other value hides
            // it.
            _rankingCountObject.SetActive(pastRanking.State == 1);
        }
    }
}
