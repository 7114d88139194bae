/*
 * Shows the rank-match ranking screen: the player's term, name, rank, points, rank icon and
 * guardian, plus a two-tab scrolling list of the page around the player and the top 100. SetData
 * stores both pages and opens the default tab. SetNoSelfRankingView instead shows only the top
 * 100, with the tabs hidden. Each tab switch hides every pooled row and starts a coroutine, held
 * in a SerialDisposable, that refills the rows one per frame. For each entry, the reward is looked
 * up through RankMatchService and turned into a reward design model, which tells the row which
 * emblem to show.
 */
using System.Collections;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.Sound;
using Mana.Model.Colosseum.RankMatch;
using Mana.Model.MasterData;
using Mana.Model.RankMatchRewardIdDesign;
using Mana.Repository.MasterData;
using Mana.Resource;
using Mana.Service.Colosseum;
using Mana.TransactionObject;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    /// <summary>
    /// ランクマッチランキングの現状、上位100位ランキングを表示する
    /// </summary>
    public class RankMatchRankingContainer : GameBehaviour
    {
        [SerializeField] private Text _termText;

        /// <summary>
        /// UIにおいては22px以上なら省略するスペースは不要
        /// </summary>
        [SerializeField] private Text _userNameText;

        [SerializeField] private Text _rankNumText;

        [SerializeField] private TextLocalization _pointNumTextLocalization;

        /// <summary>
        /// ポイントタイトルの"ポイント"のバッジ
        /// </summary>
        [SerializeField] private GameObject _pointTitleBadgeGameObject;

        /// <summary>
        /// ランキング一覧を表示するスクロールView
        /// </summary>
        [SerializeField] private Transform _rankingScrollContent;

        [SerializeField] private Scrollbar _rankingScrollBar;

        [SerializeField] private GameObject _rankingListBasePrefab;

        [SerializeField] private Pattern01Button _tabButton01;

        [SerializeField] private Pattern01Button _tabButton02;

        [SerializeField] private RawImage _guardianImage;

        [SerializeField]
        private TextLocalization _emptyTextLocalization;

        [SerializeField]
        private RawImage _rankIconImage;
        
        /// <summary>
        /// ランキングのタブを格納するオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _tabContainer;

        /// <summary>
        /// ランキングのタイトルを格納するオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _rankingTitleContainer;

        /// <summary>
        /// 下位ランキングデータ
        /// </summary>
        private RankingPage _rankingPage;

        /// <summary>
        /// 上位100位ランキングデータ
        /// </summary>
        private RankingPage _topRankingPage;

        private RankMatchService _rankMatchService;

        /// <summary>
        /// Pool of rows reused by index across tab switches. Rows are hidden here but never
        /// destroyed.
        /// </summary>
        private List<RankMatchRankingList> _rankingListBase = new List<RankMatchRankingList>();

        private SerialDisposable serialDisposable = new SerialDisposable();

        /// <summary>
        /// Created by SetData and used only while filling rows, to turn a reward id into the design
        /// model that the row reads its emblem type from.
        /// </summary>
        private RankMatchRewardIdDesignRepository _rankMatchRewardIdDesignRepository;

        /// <summary>
        /// データセットを行う
        /// </summary>
        /// <param name="restDays">残り日数</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="rankNum">順位</param>
        /// <param name="pointNum">順位ポイント</param>
        /// <param name="rankingPage">ランキング情報</param>
        /// <param name="topRankingPage">ランキング情報</param>
        /// <param name="guardianCharacterId">守護霊獣のキャラクターID</param>
        public void SetData(string restDays, string userName, uint rankId, string rankNum, string pointNum,
            RankingPage rankingPage, RankingPage topRankingPage, uint guardianCharacterId)
        {
            // The service and repository are built anew on each SetData call, before the coroutine
            // that uses them can run.
            _rankMatchService = new RankMatchService(null, null, null);
            _rankMatchRewardIdDesignRepository = new RankMatchRewardIdDesignRepository();
            
            _termText.text = restDays;
            _userNameText.text = userName;
            
            // Rank ids above SRANK_ID show VOID_TEXT in place of both the rank and the points. For
            // example, with rankId = SRANK_ID + 1, the rankNum and pointNum passed in are not
            // shown.
            if (rankId > Model.Config.SRANK_ID)
            {
                pointNum = Model.Config.VOID_TEXT;
                rankNum = Model.Config.VOID_TEXT;
            }

            _rankNumText.text = rankNum;
            _pointNumTextLocalization.SetValue(new string[] {pointNum});
            
            // Unlike the event match screen, the point value and its badge are always shown here.
            _pointNumTextLocalization.gameObject.SetActive(true);
            _pointTitleBadgeGameObject.SetActive(true);

            _rankingPage = rankingPage;
            _topRankingPage = topRankingPage;

            // The rank icon is loaded by rankId even when the rank and points were replaced above.
            _rankIconImage.texture =
                ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, rankId);
            
            if (0 < guardianCharacterId)
            {
                _guardianImage.texture =
                    ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium,
                        guardianCharacterId);
                _guardianImage.gameObject.SetActive(true);
            }
            else
            {
                _guardianImage.gameObject.SetActive(false);
            }

            OnDefaultRankingTabClicked();
        }


        public void OnDefaultRankingTabClicked()
        {
            _SwitchContent(0);
        }

        public void OnTop100RankingClicked()
        {
            _SwitchContent(1);
        }

        private void _SwitchContent(int tabIndex)
        {
            // Resets the scroll bar to value 1, so each tab opens at the same end of its list.
            _rankingScrollBar.value = 1;

            switch (tabIndex)
            {
                case 0:
                    // Subscribing starts the build, and the assignment disposes a build still
                    // running from the previous tab. The shown tab's button is disabled, so only
                    // the other tab can be pressed.
                    serialDisposable.Disposable = _SetupList(_rankingPage).Subscribe();
                    _tabButton01.SetButtonEnabled(false, withAnimation: true);
                    _tabButton02.SetButtonEnabled(true, withAnimation: true);
                    break;

                case 1:
                    serialDisposable.Disposable = _SetupList(_topRankingPage).Subscribe();
                    _tabButton01.SetButtonEnabled(true, withAnimation: true);
                    _tabButton02.SetButtonEnabled(false, withAnimation: true);
                    break;

                default:
                    // Any other index only reports an assertion; the list and buttons keep their
                    // state.
                    MANA_ASSERT.Fail(0, "存在しない状態のタブへ遷移しようとしています");
                    break;
            }

            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_button_1");
        }

        private void _ClearScrollContent()
        {
            for (int i = 0; i < _rankingListBase.Count; i++)
            {
                var rankingListBase = _rankingListBase[i];
                rankingListBase.Hide();
            }
        }

        private IEnumerator _SetRankingData(RankingPage rankingPage)
        {
            // One frame passes before the first row and one after each row, so a 100-entry page
            // finishes over about 101 frames.
            yield return null;

            RankMatchRankingList listBase;
            for (int i = 0; i < rankingPage.EntryList.Count; i++)
            {
                var rankData = rankingPage.EntryList[i];

                //データが送られて来ないとき　新規参加者
                if (rankData.Score == 0) continue;

                // Row i is reused when the pool holds more than i rows; otherwise a new row is
                // spawned. A zero-score entry skipped above also skips the yield and leaves row i
                // as _ClearScrollContent left it, hidden.
                if (_rankingListBase.Count > i)
                {
                    listBase = _rankingListBase[i];
                    // The reward found for this entry gives the id whose design model decides
                    // which emblem the row shows.
                    RankMatchRankingReward rankingReward = _rankMatchService.GetReward(rankData);
                    RankMatchRewardIdDesignModel rankMatchRewardIdDesignModel = _rankMatchRewardIdDesignRepository.CreateById(rankingReward.Id);

                    listBase.SetData(rankData,rankMatchRewardIdDesignModel);
                    
                    listBase.Show();
                }
                else
                {
                    // New rows are added to the pool without a Show call.
                    listBase = _rankingListBasePrefab.SpawnPrefab<RankMatchRankingList>(_rankingScrollContent);

                    RankMatchRankingReward rankingReward = _rankMatchService.GetReward(rankData);
                    RankMatchRewardIdDesignModel rankMatchRewardIdDesignModel = _rankMatchRewardIdDesignRepository.CreateById(rankingReward.Id);

                    listBase.SetData(rankData,rankMatchRewardIdDesignModel);
                    _rankingListBase.Add(listBase);
                }

                yield return null;
            }
        }

        /// <summary>
        /// 渡されたランキングデータを基にランク表示を構築する
        /// </summary>
        private IObservable<Unit> _SetupList(RankingPage rankingPage)
        {
            // Hides every pooled row first, so a null or empty page leaves nothing from the
            // previous tab visible.
            _ClearScrollContent();

            var emptyList = rankingPage == null || rankingPage.EntryList.Count == 0;
            _emptyTextLocalization.gameObject.SetActive(emptyList);
            if(emptyList) return Observable.ReturnUnit();
            // The coroutine starts only when the returned observable is subscribed. An empty page
            // instead shows the empty text and returns an observable that has already completed.
            return Observable.FromCoroutine(() => _SetRankingData(rankingPage));
        }


        /// <summary>
        /// Does the same as OnDefaultRankingTabClicked: shows the page around the player with the
        /// first tab selected.
        /// </summary>
        public void SetDefaultVIew()
        {
            _SwitchContent(0);
        }

        /// <summary>
        /// Shows only the top 100 list. The tab container is hidden so the other tab cannot be
        /// reached, and the ranking title container is switched on.
        /// </summary>
        public void SetNoSelfRankingView()
        {
            _SwitchContent(1);
            _tabContainer.SetActive(false);
            _rankingTitleContainer.SetActive(true);
        }
    }
}
