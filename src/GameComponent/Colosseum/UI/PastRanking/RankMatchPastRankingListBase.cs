/*
 * Fills one row of the past rank-match ranking list from a PastRankingView. The rank name and
 * rating are formatted through localized text templates, and the rank icon is loaded by the
 * numeric rank id.
 */
using Mana.Framework.GameComponent;
using Mana.Model.Colosseum.RankMatch;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.PastRanking
{
    public class RankMatchPastRankingListBase : GameBehaviour
    {
        [SerializeField] 
        private Text _titleName;
        
        [SerializeField] 
        private Text _rankName;

        [SerializeField] 
        private Text _rankingNum;

        [SerializeField] 
        private Text _ratingNum;

        [SerializeField] 
        private RawImage _rankImage;
        
        [SerializeField]
        private GameObject _forSRankObject;

        public void SetData(PastRankingView pastRankingView)
        {
            _titleName.text = pastRankingView.Title;
            _rankName.text = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_RANK_BATTLE_SUB_TITLE",pastRankingView.RankName);
            _ratingNum.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_POINT_SUFFIX",pastRankingView.ratingNum);
            _rankingNum.text = pastRankingView.rankingNum.ToString();
            _rankImage.texture =
                ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, pastRankingView.RankId.ToString());

            // The S-rank object is switched on only for a fixed ranking whose rank id is at or
            // below SRANK_ID. This method never switches it off, so any other row keeps the state
            // of the freshly spawned prefab.
            if (pastRankingView.RankId <= Model.Config.SRANK_ID && pastRankingView.IsRankingFixed)
            {
                _forSRankObject.SetActive(true);
            }
        }
    }
}
