/*
 * Shows an event match ranking screen with two parts. The first is the player's own league,
 * record, rank and promotion targets. The second is a scrolling list with one tab for the ranking
 * page around the player and one for the top 100. SetData stores both pages and ends by opening
 * the default tab, so it must run before either tab handler. Each tab switch hides every pooled
 * row, then a UniRx observable wraps a coroutine that refills the rows one per frame.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.Sound;
using Mana.Resource;
using Mana.TransactionObject;
using UniRx;
using UnityEngine;
using System.Collections;
using Mana.GameComponent.Common.UI;
using UnityEngine.UI;
using Mana.Model.EventMatch;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    /// <summary>
    /// ランキングの現状、上位100位ランキングを表示する
    /// </summary>
    public class EventMatchRankingContainer : GameBehaviour
    {
        [SerializeField] private Text _termText;

        /// <summary>
        /// "リーグ"
        /// </summary>
        [SerializeField] private TextLocalization _leagueNameTextLocalization;

        /// <summary>
        /// UIにおいては22px以上なら省略するスペースは不要
        /// </summary>
        [SerializeField] private Text _userNameText;

        /// <summary>
        /// "N勝M敗"
        /// </summary>
        [SerializeField] private TextLocalization _recordTextLocalization;

        [SerializeField] private Text _rankNumText;

        [SerializeField] private TextLocalization _pointNumTextLocalization;

        /// <summary>
        /// ポイントタイトルの"ポイント"のバッジ
        /// </summary>
        [SerializeField] private GameObject _pointTitleBadgeGameObject;

        [SerializeField] private Text _nextRankNumText;

        [SerializeField] private TextLocalization _nextPointNumTextLocalization;

        /// <summary>
        /// ランキング一覧を表示するスクロールView
        /// </summary>
        [SerializeField] private Transform _rankingScrollContent;

        [SerializeField] private Scrollbar _rankingScrollBar;

        [SerializeField] private GameObject _rankingListBasePrefab;

        [SerializeField] private Pattern01Button _tabButton01;

        [SerializeField] private Pattern01Button _tabButton02;

        [SerializeField] private RawImage _guardianImage;

        /// <summary>
        /// タイトルロゴ
        /// </summary>
        [SerializeField] private RawImage _imageTitle;

        [SerializeField]
        private TextLocalization _emptyTextLocalization;

        /// <summary>
        /// "現在記録"か"最高到達記録"
        /// </summary>
        [SerializeField] private Text _recordTitleText;

        /// <summary>
        /// 下位ランキングデータ
        /// </summary>
        private RankingPage _rankingPage;

        /// <summary>
        /// 上位100位ランキングデータ
        /// </summary>
        private RankingPage _topRankingPage;

        /// <summary>
        /// Pool of spawned rows, indexed like the entries of the page being shown. Rows are only
        /// hidden between tabs, never destroyed here, so the pool grows to the size of the largest
        /// page shown.
        /// </summary>
        private List<RankingListBase> _rankingListBase = new List<RankingListBase>();

        /// <summary>
        /// Holds the subscription of the current list build. Assigning a new one disposes the old
        /// one, which stops a coroutine still adding rows for the previous tab.
        /// </summary>
        private SerialDisposable serialDisposable = new SerialDisposable();

        /// <summary>
        /// Stored by SetData and passed to every row, so rows the coroutine builds later use the
        /// same match type.
        /// </summary>
        private EventMatchType _eventMatchType;

        /// <summary>
        /// データセットを行う
        /// </summary>
        /// <param name="restDays">残り日数</param>
        /// <param name="eventLeague">イベントリーグ データ  </param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="winNum">勝利数</param>
        /// <param name="loseNum">敗北数</param>
        /// <param name="rankNum">順位</param>
        /// <param name="pointNum">順位ポイント</param>
        /// <param name="nextRankNum">昇格算出順位</param>
        /// <param name="nextPointNum">昇格算出ポイント</param>
        /// <param name="rankingPage">ランキング情報</param>
        /// <param name="topRankingPage">ランキング情報</param>
        /// <param name="guardianCharacterId">守護霊獣のキャラクターID</param>
        public void SetData(string restDays, EventLeagueModel eventLeague, string userName, string winNum, string loseNum,
            string rankNum, string pointNum, string nextRankNum, string nextPointNum,
            RankingPage rankingPage, RankingPage topRankingPage, uint guardianCharacterId, EventMatchType eventMatchType)
        {
            _termText.text = restDays;

            _leagueNameTextLocalization.SetValue(new string[] { eventLeague.LeagueName });
            _userNameText.text = userName;
            _eventMatchType = eventMatchType;

            // In a WinLose match the record line shows the win and loss counts; any other match
            // type shows the points in that slot instead.
            if (_eventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
            {
                _recordTextLocalization.SetValue(new string[] { winNum, loseNum });
            }
            else
            {
                _recordTextLocalization.SetValue(new string[] { pointNum });
            }
            _rankNumText.text = rankNum;
            _pointNumTextLocalization.SetValue(new string[] { pointNum });
            _nextRankNumText.text = nextRankNum;
            _nextPointNumTextLocalization.SetValue(new string[] { nextPointNum });
            // The same match type check also picks the section subtitle and shows or hides the
            // point value and its badge. In other match types the points appear only through the
            // record line above.
            if (_eventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
            {
                _recordTitleText.text = GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_MODAL_RANKING_SUB_TITLE_CURRENT_RECORD");
                _pointNumTextLocalization.gameObject.SetActive(true);
                _pointTitleBadgeGameObject.SetActive(true);
            }
            else
            {
                _recordTitleText.text = GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_MODAL_RANKING_SUB_TITLE_BEST_RECORD");
                _pointNumTextLocalization.gameObject.SetActive(false);
                _pointTitleBadgeGameObject.SetActive(false);
            }

            // The pages are only stored here and are read when a tab is selected. A null page is
            // accepted and shows the empty text.
            _rankingPage = rankingPage;
            _topRankingPage = topRankingPage;

            // A guardian id of 0 hides the image without loading a texture.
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

            _SetImageTitle(eventLeague.EventID);

            // Opening the default tab builds the first list, resets the scroll bar and also plays
            // the button sound effect.
            OnDefaultRankingTabClicked();
        }

        public void SetDefaultView()
        {
            _SwitchContent(0);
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
            // Puts the scroll bar back at value 1, so each tab opens at the same end of its list
            // rather than where the previous tab was left.
            _rankingScrollBar.value = 1;

            switch (tabIndex)
            {
                case 0:
                    // Subscribing starts the build, and the assignment disposes any build still
                    // running. The shown tab's button is disabled and the other is enabled, so
                    // only the unselected tab can be pressed.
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
                    // An index other than 0 or 1 only reports an assertion, and the list and
                    // buttons keep their state. The scroll bar has already been reset and the
                    // sound still plays.
                    MANA_ASSERT.Fail(0, "存在しないタブの状態に遷移しようとしています");
                    break;
            }

            GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_button_1");
        }

        private void _ClearScrollContent()
        {
            // Rows are hidden, not destroyed, so _SetRankingData can reuse them by index.
            for (int i = 0; i < _rankingListBase.Count; i++)
            {
                var rankingListBase = _rankingListBase[i];
                rankingListBase.Hide();
            }
        }

        private IEnumerator _SetRankingData(RankingPage rankingPage)
        {
            // Waits one frame before touching any row, then yields after each row. A page of 100
            // entries therefore takes about 101 frames to finish.
            yield return null;

            RankingListBase listBase;
            for (int i = 0; i < rankingPage.EntryList.Count; i++)
            {
                var rankData = rankingPage.EntryList[i];

                // Row i is reused when the pool already holds more than i rows. For example, with
                // 30 pooled rows and a 100-entry page, entries 0–29 refill existing rows and
                // entries 30–99 spawn new ones under the scroll content.
                if (_rankingListBase.Count > i)
                {
                    listBase = _rankingListBase[i];
                    listBase.SetData(rankData, _eventMatchType);
                    listBase.Show();
                }
                else
                {
                    listBase = _rankingListBasePrefab.SpawnPrefab<RankingListBase>(_rankingScrollContent);
                    listBase.SetData(rankData, _eventMatchType);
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
            // Every pooled row is hidden first, so a null or empty page leaves nothing from the
            // previous tab on screen.
            _ClearScrollContent();

            var emptyList = rankingPage == null || rankingPage.EntryList.Count == 0;
            _emptyTextLocalization.gameObject.SetActive(emptyList);
            // For an empty page, a completed observable is returned, so the Subscribe in
            // _SwitchContent still has something to hold.
            if (emptyList) return Observable.ReturnUnit();
            // The coroutine starts only when the returned observable is subscribed in
            // _SwitchContent.
            return Observable.FromCoroutine(() => _SetRankingData(rankingPage));
        }

        private void _SetImageTitle(uint id)
        {
            // The event id picks the title logo file; for example, id 12 loads
            // "obj_letter_title_12.png" from the EventMatch textures.
            var fileName = string.Format("obj_letter_title_{0}.png", id.ToString());
            _imageTitle.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.EventMatch, fileName);
        }
    }
}
