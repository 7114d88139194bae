/*
 * Arena record window with two tabs, one for lifetime totals and one for recent history.
 * Initialize runs once with the available guardians. It builds one guardian container per distinct
 * alliance for each tab. Show needs that guardian list. Show computes the largest pick counts,
 * updates every container, sorts the history by ID and fills the win texts. It then opens the
 * window on the recent tab. The tab handlers switch which container is visible.
 * OnRecentDeckClicked raises an event with the highest-ID history record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal
{
    public class ArenaRecordsModalWindow : ModalWindow
    {
        [SerializeField] private Text _totalBestWinNum;
        [SerializeField] private Text _totalAverageWinNum;
        [SerializeField] private Text _totalTryNum;
        [SerializeField] private Text _recentLastRecordNum;
        [SerializeField] private Text _recentBestWinNum;
        [SerializeField] private Text _recentAverageWinNum;
        [SerializeField] private GameObject _arenaGuardianListContainerPrefab;
        [SerializeField] private Transform _arenaGuardianListContainerParentTransformForTotal;
        [SerializeField] private Transform _arenaGuardianListContainerParentTransformForRecent;
        [SerializeField] private Toggle _recentRecordsModeTabToggle;
        [SerializeField] private Toggle _totalRecordsModeTabToggle;
        [SerializeField] private GameObject _recentRecordsContainerGameObject;
        [SerializeField] private GameObject _totalRecordsContainerGameObject;
        [SerializeField] private PatternButton _recentRecordsModeTabToggleButton;
        [SerializeField] private PatternButton _totalRecordsModeTabToggleButton;

        /// <summary>
        /// Reset to 1 on every tab switch, so each tab starts from the same scroll end.
        /// </summary>
        [SerializeField] private Scrollbar _scrollBar;

        /// <summary>
        /// 直近のレコードを使いたいときは'_userArenaTotalStatisticsModel'でなく'_userArenaChallengeHistoryModelList'の最後尾を参照する
        /// </summary>
        private UserArenaTotalStatisticsModel _userArenaTotalStatisticsModel;
        /// <summary>
        /// Null until Show runs; afterwards sorted by ascending ID, so Last() is the record with
        /// the highest ID.
        /// </summary>
        private List<UserArenaChallengeHistoryModel> _userArenaChallengeHistoryModelList;
        
        /// <summary>
        /// Set by Initialize and read by Show to find the largest lifetime pick count.
        /// </summary>
        private List<GuardianModel> _availableGuardianModelList;

        /// <summary>
        /// One entry per alliance, appended by Initialize and never cleared, so a second Initialize
        /// would add a second set of containers.
        /// </summary>
        private readonly List<ArenaGuardianListContainer> _arenaGuardianListContainerListForTotal =
            new List<ArenaGuardianListContainer>();

        private readonly  List<ArenaGuardianListContainer> _arenaGuardianListContainerListForRecent =
            new List<ArenaGuardianListContainer>();

        /// <summary>
        /// Default no-op handler, so the event can be raised without subscribers.
        /// </summary>
        public event Action<UserArenaChallengeHistoryModel> onRecentDeckClicked = a => {};
        
        /// <summary>
        /// Duplicate guardians per alliance are grouped, e.g. alliance IDs 1, 1, 2 give two
        /// alliances and four containers in all; alliance 1's containers each receive both of its
        /// guardians.
        /// </summary>
        public void Initialize(List<GuardianModel> availableGuardianModelList)
        {
            _availableGuardianModelList = availableGuardianModelList;

            availableGuardianModelList
                .Select(a => a.AllianceId)
                .Distinct()
                .ToList()
                .ForEach(_ =>
                {
                    // Each alliance gets a separate container under each tab's parent, because
                    // both tabs show the same guardians with different pick data.
                    var arenaGuardianListContainerForTotal = CommonUITools
                        .SpawnPrefab<ArenaGuardianListContainer>(_arenaGuardianListContainerPrefab, _arenaGuardianListContainerParentTransformForTotal, true);

                    arenaGuardianListContainerForTotal.Initialize(_,
                        availableGuardianModelList.Where(guardianModel => guardianModel.AllianceId == _).ToList());

                    _arenaGuardianListContainerListForTotal.Add(arenaGuardianListContainerForTotal);

                    var arenaGuardianListContainerForRecent = CommonUITools
                        .SpawnPrefab<ArenaGuardianListContainer>(_arenaGuardianListContainerPrefab, _arenaGuardianListContainerParentTransformForRecent, true);

                    arenaGuardianListContainerForRecent.Initialize(_,
                        availableGuardianModelList.Where(guardianModel => guardianModel.AllianceId == _).ToList());

                    _arenaGuardianListContainerListForRecent.Add(arenaGuardianListContainerForRecent);
                });
        }

        public void Show(UserArenaTotalStatisticsModel userArenaTotalStatisticsModel,
            List<UserArenaChallengeHistoryModel> userArenaChallengeHistoryModelList)
        {
            // Counts picks per guardian in the history, e.g. guardians A, A, B give counts 2 and
            // 1, so the max is 2; an empty history yields 0 through DefaultIfEmpty.
            var maxPickCountOfRecent = userArenaChallengeHistoryModelList.GroupBy(model => model.GuardianId)
                .Select(g => g.Count())
                .DefaultIfEmpty(0)
                .Max();
            // No DefaultIfEmpty here, so the available guardian list must not be empty; a null
            // statistics model counts every guardian as 0 picks.
            var maxPickCountOfTotal = _availableGuardianModelList
                .Select(guardian => userArenaTotalStatisticsModel == null ? 0 : userArenaTotalStatisticsModel.GetChoiceCount(guardian.ID))
                .Max();
            
            // Each container receives the largest count with its data, so every alliance is
            // measured against the same maximum.
            _arenaGuardianListContainerListForRecent.ForEach(a => a.UpdatePickCount(userArenaChallengeHistoryModelList, maxPickCountOfRecent));
            _arenaGuardianListContainerListForTotal.ForEach(a => a.UpdatePickCount(userArenaTotalStatisticsModel, maxPickCountOfTotal));

            _userArenaTotalStatisticsModel = userArenaTotalStatisticsModel;
            // The max above is taken before sorting because counting does not depend on order; the
            // later Max, Average and Last calls use this sorted copy.
            _userArenaChallengeHistoryModelList = userArenaChallengeHistoryModelList.OrderBy(a => a.ID).ToList();
                
            var totalBestWinNum = _userArenaTotalStatisticsModel == null ? 0 : _userArenaTotalStatisticsModel.MaxWinCount;
            _totalBestWinNum.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", totalBestWinNum);

            // Wins are divided by entries in float arithmetic, e.g. 7 wins over 3 entries gives
            // 2.333…; a null model or zero entries gives 0 instead of dividing by zero.
            double totalAverageWinNum = _userArenaTotalStatisticsModel == null || _userArenaTotalStatisticsModel.EntryCount == 0 ? 0 : (float)_userArenaTotalStatisticsModel.WinCount / (float)_userArenaTotalStatisticsModel.EntryCount;
            // Multiplying by 10, flooring and dividing truncates to one decimal rather than
            // rounding, e.g. 2.39 becomes 2.3.
            totalAverageWinNum = Math.Floor(totalAverageWinNum * 10) / 10;
            _totalAverageWinNum.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", totalAverageWinNum);

            var totalTryNum = _userArenaTotalStatisticsModel == null ? 0 : _userArenaTotalStatisticsModel.EntryCount;
            _totalTryNum.text = GameSingleton<LocalizationManager>.Instance.GetText("ARENA_MODAL_BATTLE_RECORD_ENTRY_NUM_BODY_TEXT", totalTryNum);

            // Max and Average throw on an empty sequence, so each is guarded by the Count check
            // and falls back to 0.
            var recentBestWinNum = _userArenaChallengeHistoryModelList.Count > 0
                ? _userArenaChallengeHistoryModelList.Max(a => a.WinCount)
                : 0;
            _recentBestWinNum.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", recentBestWinNum);
            
            var recentAverageWinNum = _userArenaChallengeHistoryModelList.Count > 0
                ? _userArenaChallengeHistoryModelList.Average(a => a.WinCount)
                : 0;
            // Same one-decimal truncation as the lifetime average, e.g. an average of 4.96 is
            // shown as 4.9.
            recentAverageWinNum = Math.Floor(recentAverageWinNum * 10) / 10;
            _recentAverageWinNum.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", recentAverageWinNum);

            // After the sort, Last() is the highest-ID record, used as the most recent challenge.
            var recentLastRecordNum = _userArenaChallengeHistoryModelList.Count > 0
                ? _userArenaChallengeHistoryModelList.Last().WinCount
                : 0;
            _recentLastRecordNum.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS", recentLastRecordNum);
            
            // The recent tab is selected after the window opens, so every Show starts on that tab
            // with the scroll reset.
            Show();
            OnRecentRecordTabClicked();
        }

        /// <summary>
        /// Shows the lifetime container, makes its own toggle and button unusable, and makes the
        /// recent tab's toggle and button usable again.
        /// </summary>
        public void OnTotalRecordTabClicked()
        {
            _scrollBar.value = 1;
            _recentRecordsModeTabToggle.interactable = true;
            _totalRecordsModeTabToggle.interactable = false;

            _recentRecordsModeTabToggle.isOn = true;
            _totalRecordsModeTabToggle.isOn = false;

            _totalRecordsContainerGameObject.SetActive(true);
            _recentRecordsContainerGameObject.SetActive(false);
            
            _totalRecordsModeTabToggleButton.SetButtonEnabled(false);
            _recentRecordsModeTabToggleButton.SetButtonEnabled(true);
        }

        /// <summary>
        /// Mirror of the lifetime handler: shows the recent container, locks its own tab and
        /// unlocks the lifetime tab.
        /// </summary>
        public void OnRecentRecordTabClicked()
        {
            _scrollBar.value = 1;
            _recentRecordsModeTabToggle.interactable = false;
            _totalRecordsModeTabToggle.interactable = true;

            _recentRecordsModeTabToggle.isOn = false;
            _totalRecordsModeTabToggle.isOn = true;

            _totalRecordsContainerGameObject.SetActive(false);
            _recentRecordsContainerGameObject.SetActive(true);
            
            _totalRecordsModeTabToggleButton.SetButtonEnabled(true);
            _recentRecordsModeTabToggleButton.SetButtonEnabled(false);
        }

        /// <summary>
        /// Needs Show to have run, since the list is null before that; with an empty history the
        /// event is not raised.
        /// </summary>
        public void OnRecentDeckClicked()
        {
            var recentRecord = _userArenaChallengeHistoryModelList.Count > 0
                ? _userArenaChallengeHistoryModelList.Last()
                : null;

            if (recentRecord == null)
            {
                return;
            }

            onRecentDeckClicked(recentRecord);
        }
    }
}
