/*
 * A ranking modal with two tabs: event match rankings and rank match rankings, each held in its
 * own container. The tab handlers switch which container is active and set the enabled state of
 * the two tab buttons. The rank match tab picks its default or no-self view from a flag that
 * ShowByRankS stores. Ranking data is passed straight through to the containers, and the three
 * public events forward button clicks to subscribers.
 */
using System;
using UnityEngine;
using Mana.GameComponent.Common.UI;
using Mana.Model.MasterData;
using Mana.TransactionObject;

namespace Mana.GameComponent.Colosseum.UI.Ranking
{
    /// <summary>
    /// ランキング画面
    /// </summary>
    public class RankingWindow : ModalWindow
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it never meets a null delegate, even
        /// with no subscribers.
        /// </summary>
        public event Action onEventMatchRewardClicked = () => { };
        public event Action onEventMatchPastRankingClicked = () => { };
        public event Action onRankMatchPastRankingClicked = () => { };

        /// <summary>
        /// イベントバトルランキング報酬表示ボタン ClickEvent
        /// </summary>
        public void OnEventmatchRewardClicked()
        { 
            onEventMatchRewardClicked();
        }

        /// <summary>
        /// イベントバトル過去イベントランキングボタンClickEvent
        /// </summary>
        public void OnEventMatchPastRankingClicked()
        {
            onEventMatchPastRankingClicked();
        }

        /// <summary>
        /// ランキングバトル過去ランキングボタンClickEvent
        /// </summary>
        public void OnRankMatchPastRankingClicked()
        {
            onRankMatchPastRankingClicked();
        }

        [SerializeField]
        private Mana.GameComponent.Common.UI.Pattern01Button _tabButton01;

        [SerializeField]
        private Mana.GameComponent.Common.UI.Pattern01Button _tabButton02;

        /// <summary>
        /// イベントバトルランキング表示
        /// </summary>
        [SerializeField]
        private EventMatchRankingContainer _eventMatchRankingContainer;

        /// <summary>
        /// ランキングバトルランキング表示
        /// </summary>
        [SerializeField]
        private RankMatchRankingContainer _rankMatchRankingContainer;

        /// <summary>
        /// イベントバトルランキングタブボタンClickEvent
        /// </summary>
        public void onEventMatchRankingTabClicked()
        {
            // The event tab enables _tabButton01 and disables _tabButton02. The rank match tab
            // does the reverse.
            _eventMatchRankingContainer.SetDefaultView();
            _rankMatchRankingContainer.CachedGameObject.SetActive(false);
            _eventMatchRankingContainer.CachedGameObject.SetActive(true);
            // The shown tab's button is disabled and the other enabled; the same pattern is
            // used for the rank match tab.
            _tabButton01.SetButtonEnabled(true);
            _tabButton02.SetButtonEnabled(false);
        }

        /// <summary>
        /// ランキングバトルランキングタブボタンClickEvent
        /// </summary>
        public void onRankMatchRankingTabClicked()
        {
            // _isRankS is set only by ShowByRankS. Until then it is false, so this tab uses the
            // no-self view.
            if(_isRankS)
            {
                _rankMatchRankingContainer.SetDefaultVIew();
            }
            else
            {
                _rankMatchRankingContainer.SetNoSelfRankingView();
            }
            _eventMatchRankingContainer.CachedGameObject.SetActive(false);
            _rankMatchRankingContainer.CachedGameObject.SetActive(true);
            _tabButton02.SetButtonEnabled(true);
            _tabButton01.SetButtonEnabled(false);
        }

        /// <summary>
        /// Whether the rank match tab uses the default view (true) or the no-self view (false).
        /// </summary>
        private bool _isRankS;

        /// <summary>
        /// イベントマッチのランキング情報をセットする
        /// </summary>
        public void SetEventMatchRankingData(string restDays, EventLeagueModel eventLeague, string userName, string winNum, string loseNum, string rankNum, string pointNum, string nextRankNum, string nextPointNum, RankingPage rankingPage, RankingPage topRankingPage, uint guardianCharacterId, Mana.Model.EventMatch.EventMatchType eventMatchType)
        {
            // Passes every value unchanged to the event match container. Nothing here changes
            // which tab is shown.
            _eventMatchRankingContainer.SetData(restDays, eventLeague, userName, winNum, loseNum, rankNum, pointNum, nextRankNum, nextPointNum, rankingPage, topRankingPage, guardianCharacterId, eventMatchType);
        }

        /// <summary>
        /// ランキングマッチのランキング情報をセットする
        /// </summary>
        public void SetRankMatchRankingData(string restDays, string userName, uint rankId, string rankNum, string pointNum, RankingPage rankingPage, RankingPage topRankingPage, uint guardianCharacterId)
        {
            // Passes the values unchanged to the rank match container.
            _rankMatchRankingContainer.SetData(restDays, userName, rankId, rankNum, pointNum, rankingPage, topRankingPage, guardianCharacterId);
        }

        /// <summary>
        /// ランキングマッチのランキング画面を表示する
        /// </summary>
        public void ShowByRankS(bool isRankS)
        {
            // The view is set here and then set again by onRankMatchRankingTabClicked from the
            // stored flag. Both calls use the same value.
            if(isRankS)
            {
                _rankMatchRankingContainer.SetDefaultVIew();
            }
            else
            {
                _rankMatchRankingContainer.SetNoSelfRankingView();
            }
            // Stored before the tab handler runs, because that handler reads this field and not
            // the argument.
            _isRankS = isRankS;
            // ランキングバトルランキングタブボタンを初期で表示するタブに設定
            onRankMatchRankingTabClicked();

            // Called after the tab setup, so the window opens on the rank match tab.
            base.Show();
        }

        /// <summary>
        /// イベントバトルランキングボタンを押せなくする
        /// </summary>
        public void DisableEventMatchRankingButton()
        {
            // Tab 02 is the event match tab, as in the handlers above.
            _tabButton02.SetButtonEnabled(false);
            // Plays the button's Inactive animation state in addition to disabling it.
            _tabButton02.PlayButtonAnimation("Inactive");
        }
    }
}
