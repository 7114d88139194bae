/*
 * One row of the rank-match ranking list. The container spawns rows once and then reuses them,
 * toggling them with Show and Hide and refilling each through SetData with a rank entry and the
 * reward design model chosen for it. Hiding leaves the object active but makes it transparent,
 * stops it catching raycasts and removes it from layout, so hidden rows take no space in the
 * scroll list. SetData resets every background and emblem before choosing, so none left over from
 * a previous entry stays on.
 */
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Colosseum.RankMatch;
using Mana.Model.MasterData;
using Mana.Model.RankMatchRewardIdDesign;
using Mana.Resource;
using Mana.TransactionObject;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    public class RankMatchRankingList : GameBehaviour
    {
        [SerializeField]
        private RawImage _guardianImage;

        [SerializeField] private TextLocalization _rankNumText;

        [SerializeField] private TextLocalization _userNameText;

        [SerializeField] private TextLocalization _pointNumText;

        [SerializeField] private TextLocalization _recordText;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private GameObject _selfBadgeImageObject;

        [SerializeField]
        private GameObject _commonBackgroundObject;

        [SerializeField]
        private GameObject _firstBackgroundObject;

        [SerializeField]
        private GameObject _secondBackgroundObject;

        [SerializeField]
        private GameObject _thirdBackgroundObject;

        /// <summary>
        /// 順位下の順位のオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _rankingCountTextObject;
        
        /// <summary>
        ///　マスターランクのバンドオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _masterEmblemObject;
        
        /// <summary>
        ///　グランドマスターのバンドオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _grandMasterEmblemObject;
        
        /// <summary>
        ///　ロイヤルマスターのバンドオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _royaleMasterEmblemObject;
        
        /// <summary>
        ///　レジェンドのバンドオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _LegendEmblemObject;

        /// <summary>
        ///　カンマ表記のバズるのを防ぐためようの定数。
        /// </summary>
        public static readonly int COUNT_STOP_NUM_WIN = 9999; 

        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private LayoutElement _layoutElement;

        private bool _visible;

        /// <summary>
        /// Setting this always updates _visible. Alpha and raycast blocking change only when a
        /// CanvasGroup is assigned.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;

                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = _visible ? 1f : 0f;
                    _canvasGroup.blocksRaycasts = _visible;
                }
            }
        }

        public void Hide()
        {
            Visible = false;
            // With ignoreLayout set, the parent layout group skips the row, so the visible rows
            // close up instead of leaving a gap.
            _layoutElement.ignoreLayout = true;
        }

        public void Show()
        {
            Visible = true;
            _layoutElement.ignoreLayout = false;
        }
        
        /// <summary>
        /// ランキングデータを元に表示内容をセットする
        /// </summary>
        public void SetData(RankData rankData, RankMatchRewardIdDesignModel rankMatchRewardIdDesignModel )
        {
            _guardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium,
                rankData.GuardianCharacterId);
            _userNameText.SetValue(new string[] {rankData.PlayerName});
            _rankNumText.SetValue(new string[] {rankData.Rank.ToString()});
            
            _pointNumText.gameObject.SetActive(true);
            _pointNumText.SetValue(new string[] {rankData.Score.ToString()});

            // Each win/loss number is capped at COUNT_STOP_NUM_WIN before it becomes a string. For
            // example, counts of 12345 and 40 are passed as "9999" and "40".
            _recordText.SetValue(
                rankData.WinLoseNum.Select(_ => Mathf.Min(_, COUNT_STOP_NUM_WIN).ToString()).ToArray());

            _animator.Play("Disabled");

            // The self badge appears only on the row whose PlayerId matches the logged-in player's
            // id.
            _selfBadgeImageObject.SetActive(rankData.PlayerId == SakashoLoginSetting.PlayerId);

            // All four backgrounds are switched off, then only the common one is switched back on.
            // The first, second and third backgrounds therefore stay hidden whatever the rank.
            _commonBackgroundObject.SetActive(false);
            _firstBackgroundObject.SetActive(false);
            _secondBackgroundObject.SetActive(false);
            _thirdBackgroundObject.SetActive(false);
            
            _commonBackgroundObject.SetActive(true);
            _rankingCountTextObject.SetActive(true);

            // The emblems are cleared first so that at most one is on after the switch. A button
            // type with no case below leaves all four hidden.
            _masterEmblemObject.SetActive(false);
            _grandMasterEmblemObject.SetActive(false);
            _royaleMasterEmblemObject.SetActive(false);
            _LegendEmblemObject.SetActive(false);

            switch (rankMatchRewardIdDesignModel.ColosseumSceneRankMatchButtonType)
            {
                case ColosseumSceneRankMatchButtonType.SRank:
                    _masterEmblemObject.SetActive(true);
                    break;
                
                case ColosseumSceneRankMatchButtonType.GrandMaster:
                    _grandMasterEmblemObject.SetActive(true);
                    break;
                
                case ColosseumSceneRankMatchButtonType.RoyalMaster:
                    _royaleMasterEmblemObject.SetActive(true);
                    break;
                    
                case ColosseumSceneRankMatchButtonType.LegendMaster:
                    _LegendEmblemObject.SetActive(true);
                    break;
            }
        }
    }
}
